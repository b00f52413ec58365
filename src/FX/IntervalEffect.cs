using UnityEngine;

namespace FX
{
	/// <summary>
	/// A component effect on a UI or map object that runs for _interval seconds and then removes
	/// itself; creating it again on the same object restarts it.
	/// </summary>
	public abstract class IntervalEffect : MonoBehaviour
	{
		public float _interval = 0.6f;
		private float _time;

		public static void Create<T>(GameObject target) where T : IntervalEffect
		{
			T effect = target.GetComponent<T>();
			if (effect == null)
			{
				effect = target.AddComponent<T>();
			}
			effect._time = 0f;
		}

		void Update()
		{
			_time += Time.deltaTime;
			float progress = Mathf.Min(_time / _interval, 1f);
			Apply(progress);
			if (progress >= 1f)
			{
				Destroy(this);
			}
		}

		/// <summary>
		/// Shows the effect at progress from 0 to 1; at 1 the object is as it was before.
		/// </summary>
		protected abstract void Apply(float progress);
	}
}
