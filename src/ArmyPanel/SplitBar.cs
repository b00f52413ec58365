/*
 * Bar whose fill mirrors a slider holding a split count from 1 to count, redrawn each frame while
 * visible.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ArmyPanel
{
	public class SplitBar : Bar
	{
		public Slider    _slider;

		private float _margin = 55f;
		private float _range  = 190f;

		public void SetCount( int count )
		{
			_slider.minValue = 1;
			_slider.maxValue = count;
			_slider.value = count;
		}

		public int GetCount()
		{
			return (int)_slider.value;
		}

		private void Update()
		{
			if( !_isVisible )
				return;

			// Normalizes to 0..1: with count 5 and value 3, fill is (3-1)/(5-1) = 0.5.
			float value = ( _slider.value - _slider.minValue ) / ( _slider.maxValue - _slider.minValue );
			_image.fillAmount = value;
		}
	}
}
