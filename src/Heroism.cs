/*
 * Adds the bonus once per level the target is above the attacker: a bonus of 2 with levels 3
 * against 5 gives 4, otherwise 0.
 */
using UnityEngine;

class Heroism : AttackBonusPassive
{
	public Heroism() : base()
	{
	}

	public override int CalcBonusAttack(UnitStats attacker, UnitStats target, bool isCounter)
	{
		int mod = target.Level > attacker.Level ? _attackBonus*(target.Level - attacker.Level) : 0;
		return base.CalcBonusAttack(attacker, target, isCounter) + mod;
	}
}
