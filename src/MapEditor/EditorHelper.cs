/*
 * Decides whether an object gets hex-aligned rotation: objects without an EnvironmentController
 * always do, and the others defer to NeedHexAlignRotation.
 */
using UnityEngine;

namespace MapEditor {
    public class EditorHelper {
        public static bool NeedHexAlign(GameObject o) {
            EnvironmentController e = o.GetComponent<EnvironmentController>();
            if(e == null) {
                //if not an environment controller, getting rotated
                return true;
            }
            return e.NeedHexAlignRotation();
        }
    }
}
