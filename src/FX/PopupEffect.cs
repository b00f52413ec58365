using UnityEngine;

namespace FX
{
	/// <summary>
	/// Grows the object from nothing to its own size, as a hex does when it comes into view.
	/// </summary>
	public class PopupEffect : IntervalEffect
	{
		private Vector3 _scale;

		void Awake()
		{
			_scale = transform.localScale;
		}

		protected override void Apply(float progress)
		{
			transform.localScale = _scale * progress;
		}
	}
}
