/*
 * Grants the configured attack bonus on attacks the unit starts, and nothing on counterattacks.
 */
using UnityEngine;

class Bloodlust : AttackBonusPassive
{
	public Bloodlust() : base()
	{
	}

	public override int CalcBonusAttack(UnitStats attacker, UnitStats target, bool isCounter)
	{
		int mod = isCounter ? 0 : _attackBonus;
		return base.CalcBonusAttack(attacker, target, isCounter) + mod;
	}
}
