/*
 * Initialize gives the "bar" child a fresh copy of its material and keeps it in _material for
 * subclasses.
 */
using UnityEngine;

public class ProgressBarCursor :  MonoBehaviour {

  protected   Material       _material;

  protected virtual void Initialize() {
    Transform        bar    = transform.Find("bar");
    MeshRenderer     render = bar.GetComponent<MeshRenderer>();
    _material               = render.material = new Material(render.material);
  }
}
