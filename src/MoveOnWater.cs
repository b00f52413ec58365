/*
 * Marker passive with no logic of its own beyond the base passive.
 */
using UnityEngine;

class MoveOnWater : PassiveAbility
{
	public MoveOnWater() : base()
	{
	}
}
