using UnityEngine;
using UnityEngine.UI;

public class PanelItem : MonoBehaviour {
    public Transform _resoures;

    /// <summary>
    /// Only gold is shown, and only when positive; a zero cost adds no entry.
    /// </summary>
    protected void SetResources(Town.Item item, string color = null)
    {
        if (item._gold > 0) {
            PanelItemResource.Create(_resoures, "gold", item._gold, color);
        }
    }
}
