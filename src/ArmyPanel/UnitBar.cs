/*
 * Bar showing a unit's remaining moves; Show does nothing until a unit is set.
 */
using UnityEngine;

namespace ArmyPanel
{
	public class UnitBar : Bar
	{
		private UnitStats _unit;

		public float _fillRatio;

		public void SetUnit( UnitStats unit )
		{
			_unit = unit;
		}

		public UnitStats GetUnit()
		{
			return _unit;
		}

		public override void Show()
		{
			if( _unit == null )
				return;

			base.Show();
		}

		public void Update()
		{
			if( _unit == null )
				return;

			float value = (float)_unit.GetMoves() / _unit.GetMaxMoves();
			// _fillRatio scales the fill: 3 of 6 moves with ratio 0.8 gives 0.4.
			_image.fillAmount = _fillRatio * value;
		}
	}
}
