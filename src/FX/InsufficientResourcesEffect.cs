using UnityEngine;
using UnityEngine.UI;

namespace FX
{
	/// <summary>
	/// Blinks the price text red three times.
	/// </summary>
	public class InsufficientResourcesEffect : IntervalEffect
	{
		private Text _text;
		private Color _color;

		void Awake()
		{
			_text = GetComponentInChildren<Text>();
			_color = _text.color;
		}

		protected override void Apply(float progress)
		{
			_text.color = progress < 1f && (int)(progress * 6f) % 2 == 0 ? Color.red : _color;
		}
	}
}
