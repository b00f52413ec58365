using UnityEngine;

/// <summary>
/// Arrow on the screen's edge pointing at a target off the screen; its children show only then.
/// </summary>
public class DirectionCursor : MonoBehaviour
{
	/// <summary>
	/// Distance in pixels kept from the screen's edge.
	/// </summary>
	public float _margin = 40f;

	Transform _target;

	public void SetTarget (Transform target)
	{
		_target = target;
	}

	void Update ()
	{
		CameraController camera = CameraController.GetCamera ();
		Vector3 point = _target && camera ? camera._mainCamera.WorldToScreenPoint (_target.position) : Vector3.zero;
		Vector2 center = new Vector2 (Screen.width, Screen.height) * 0.5f;
		Vector2 offset = new Vector2 (point.x, point.y) - center;
		bool visible = _target && camera && (Mathf.Abs (offset.x) > center.x || Mathf.Abs (offset.y) > center.y);
		foreach (Transform child in transform) {
			child.gameObject.SetActive (visible);
		}
		if (!visible) {
			return;
		}
		// The offset is shortened until it meets the edge less the margin.
		float scale = Mathf.Min ((center.x - _margin) / Mathf.Abs (offset.x), (center.y - _margin) / Mathf.Abs (offset.y));
		Vector2 edge = center + offset * scale;
		transform.position = new Vector3 (edge.x, edge.y, 0f);
		transform.rotation = Quaternion.AngleAxis (Mathf.Atan2 (offset.y, offset.x) * Mathf.Rad2Deg, Vector3.forward);
	}
}
