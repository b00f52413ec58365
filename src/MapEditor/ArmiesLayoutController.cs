/*
 * Keeps one child container per army, each holding draggable unit markers. AddUnit puts a new
 * marker into the container at the army index and pins it to a hex, and SelectUnit scans every
 * container for the marker on a hex, returning the first match or null.
 */
using UnityEngine;

namespace MapEditor {
    public class ArmiesLayoutController : MonoBehaviour {

        public GameObject _unitPrefab;

        public GameObject SelectUnit(HexagonController hexagon) {
            foreach(Transform p in transform) {
                foreach(Transform t in p) {
                    DraggerController dragger = t.GetComponent<DraggerController>();
                    if(dragger.GetHexagon() == hexagon.gameObject) {
                        return dragger.gameObject;
                    }
                }
            }
            return null;
        }

        public void AddUnit(int army, GameObject hexagon) {
            GameObject dragger = UnityHelper.CreatePrefab(_unitPrefab, transform.GetChild(army));
            DraggerController draggerController = dragger.GetComponent<DraggerController>();
            draggerController.SetHexagon(hexagon);
        }
    }
}
