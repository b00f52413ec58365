/*
 * Moves a projectile from its spawn point to a target over time and runs the hit logic on arrival.
 * SetTarget must be called first, since it fixes the start, end, start time and flight duration
 * that Update reads each frame. When the flight ends, OnHit raises the hit callback, spawns any
 * explosion, then either sticks the projectile to the target's nearest bone or destroys it.
 */
using UnityEngine;

public class ProjectileController : MonoBehaviour {

	public GameUIController.EventHandler OnHitAction { get; set; }
	public bool _destroyOnHit = true;
	public float _speed = 10;

    private Transform _target;
	private TargetController _targetUnit;
    private Vector3 _from;
    private Vector3 _to;
    private float _startTime;
    private float _interval;
		public bool _ballisticCurve;
		private float _ballisticRaise = 0.1f;

	public GameObject _explosion;
	public TrailRenderer _trail;

	public void SetTarget (Transform target) {
		_target = target;
		_from = transform.position;
		_to = _target.transform.position;
		float length = (_to - _from).magnitude;
		// The duration comes from the distance to the target's transform: 20 units at speed 10
		// take 2 seconds, even if _to then moves to the collider centre.
		_interval = length / _speed;
		_startTime = Time.time;

		_targetUnit = _target.GetComponent<TargetController>();
		Collider collider = _targetUnit != null ? _targetUnit.GetCollider() : null;
		if (collider) {
			_to = collider.bounds.center;
		}

		TurnToDirection(_to - _from);
	}

	public void TurnToDirection (Vector3 direction) {
		// Dropping the vertical part keeps the projectile level; the model is turned to face
		// opposite the travel direction.
		direction = Vector3.Normalize(new Vector3(direction.x, 0, direction.z));
		transform.localRotation = Quaternion.LookRotation(-direction, Vector3.up);
	}

	protected virtual void Destroy () {
		UnityEngine.Object.Destroy(gameObject);
	}

	protected virtual void OnHit () {
		if (OnHitAction != null) {
			OnHitAction();
		}

		if (_trail) {
			UnityEngine.Object.Destroy(_trail, 0.5f);
		}

		if (_explosion) {
			GameObject boom = UnityHelper.CreatePrefab(_explosion, _target.transform, null);
			boom.transform.localPosition = new Vector3(0, 0.1f, 0);
			UnityEngine.Object.Destroy(boom, 3);
		}

		// Sticking happens only when _destroyOnHit is false and the target has a TargetController;
		// the projectile then stays attached and only this script is removed.
		Transform parent = _destroyOnHit || _targetUnit == null? null : _targetUnit.FindNearestBone(_to);
		if (parent) {
			transform.SetParent(parent);
			UnityEngine.Object.Destroy(this);
		} else {
			Destroy();
		}
	}

    void Update () {

        float percent = Mathf.Clamp01((Time.time - _startTime) / _interval);
        if (percent < 1.0f) {
            Vector3 lastPosition = transform.position;
            transform.position = Vector3.Lerp(_from, _to, percent);
			if (_ballisticCurve) {
				float dist = (_from - _to).magnitude;
				// The arc peaks at the midpoint: with 20 units between ends and a raise of 0.1,
				// the projectile is 2 units above the straight line at halfway.
				float height = Mathf.Sin(percent * Mathf.PI) * dist * _ballisticRaise;
				transform.position += Vector3.up * height;
				// Points from the new position back to the previous one, matching the reversed
				// facing used by TurnToDirection.
				Vector3 dir = lastPosition - transform.position;
				transform.rotation = Quaternion.FromToRotation(Vector3.forward, dir.normalized);
			}
		} else {
            OnHit();
        }
	}
}
