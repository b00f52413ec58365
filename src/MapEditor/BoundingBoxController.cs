/*
 * Outlines an object by placing eight corner children at the half-extents of the target's
 * BoxCollider. SetTarget only stores the object, and Refresh does the work after Start has looked
 * up the corners. A target without a BoxCollider hides the corners, and a missing target leaves
 * them as they were.
 */
using UnityEngine;

namespace MapEditor {
    public class BoundingBoxController : MonoBehaviour {
        public ResourcesEditor _resEditor;

        GameObject _target = null;
        Transform _cornerLBF;
        Transform _cornerRBF;
        Transform _cornerLTF;
        Transform _cornerRTF;
        Transform _cornerLBB;
        Transform _cornerRBB;
        Transform _cornerLTB;
        Transform _cornerRTB;

        /// <summary>
        /// Corner names give the sign on each axis: L/R is -x/+x, the middle B/T is -y/+y, and the
        /// last F/B is -z/+z.
        /// </summary>
        private void Start() {
            _cornerLBF = transform.Find("cornerLBF");
            _cornerRBF = transform.Find("cornerRBF");
            _cornerLTF = transform.Find("cornerLTF");
            _cornerRTF = transform.Find("cornerRTF");
            _cornerLBB = transform.Find("cornerLBB");
            _cornerRBB = transform.Find("cornerRBB");
            _cornerLTB = transform.Find("cornerLTB");
            _cornerRTB = transform.Find("cornerRTB");
    }

        void Show(bool enabled) {
            foreach(Transform t in transform) {
                t.gameObject.SetActive(enabled);
            }
        }

        public void SetTarget(GameObject target) {
            _target = target;
        }

        public void Refresh() {
            if(!_target) {
                return;
            }
            BoxCollider boxCollider = _target.GetComponent<BoxCollider>();
            if(boxCollider == null) {
                Show(false);
                return;
            }
            else {
                Show(true);
            }
            // Centres the box on the rotated collider centre and copies the target's rotation, so
            // the local corner offsets below follow the target; a size of (2, 4, 2) puts the
            // corners at ±1, ±2, ±1.
            transform.position = _target.transform.position + _target.transform.localRotation * boxCollider.center;
            transform.rotation = _target.transform.rotation;
            Vector3 cornerOffset = boxCollider.size * 0.5f;
            _cornerLBF.localPosition = new Vector3(-cornerOffset.x, -cornerOffset.y, -cornerOffset.z);
            _cornerRBF.localPosition = new Vector3(cornerOffset.x, -cornerOffset.y, -cornerOffset.z);
            _cornerLTF.localPosition = new Vector3(-cornerOffset.x, cornerOffset.y, -cornerOffset.z);
            _cornerRTF.localPosition = new Vector3(cornerOffset.x, cornerOffset.y, -cornerOffset.z);
            _cornerLBB.localPosition = new Vector3(-cornerOffset.x, -cornerOffset.y, cornerOffset.z);
            _cornerRBB.localPosition = new Vector3(cornerOffset.x, -cornerOffset.y, cornerOffset.z);
            _cornerLTB.localPosition = new Vector3(-cornerOffset.x, cornerOffset.y, cornerOffset.z);
            _cornerRTB.localPosition = new Vector3(cornerOffset.x, cornerOffset.y, cornerOffset.z);
        }
    }
}
