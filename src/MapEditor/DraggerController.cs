/*
 * Marker that remembers the hex object it belongs to and snaps its own position onto that hex
 * whenever one is assigned.
 */
using UnityEngine;

namespace MapEditor {
    public class DraggerController : MonoBehaviour {
        GameObject _hexagon;
        public void SetHexagon(GameObject hexagon) {
            transform.position = hexagon.transform.position;
            _hexagon = hexagon;
        }

        public GameObject GetHexagon() {
            return _hexagon;
        }
    }
}
