using UnityEngine;

namespace MapEditor {
    /// <summary>
    /// Editor tool for placing resources on the map.
    /// </summary>
    public class ResourcesEditor : MonoBehaviour {
    }
}
