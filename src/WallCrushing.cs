/*
 * Adds the full attack bonus only when the target is a fortification, and nothing against other
 * units.
 */
using System;
using UnityEngine;

class WallCrushing : AttackBonusPassive
{
	public WallCrushing() : base()
	{
	}

	public override int CalcBonusAttack(UnitStats attacker, UnitStats target, bool isCounter)
	{
		int mod = target.GetUnitType() == UnitStats.Type.FORTIFICATION ? _attackBonus : 0;
		return base.CalcBonusAttack(attacker, target, isCounter) + mod;
	}
}
