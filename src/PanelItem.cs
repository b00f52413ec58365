/*
 * Adds a gold resource entry under _resources only when the item's gold is above zero, and passes
 * the optional text color on.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelItem : MonoBehaviour {
    public Transform _resources;

    protected void SetResources(Town.Item item, string color = null)
    {
        if (item._gold > 0) {
            PanelItemResource.Create(_resources, "gold", item._gold, color);
        }
    }
}
