/*
 * Reacts to being hit: the checks run on the struck unit, and the outcomes land on the attacker,
 * with the struck unit acting as self.
 */
using UnityEngine;

public class OnHittedPassive : OnDamagePassive
{
	public OnHittedPassive() : base()
	{
	}

	public override void OnHitted(BattleUnitController attacker, BattleUnitController target, int damage, DamageType damageType)
	{
		if (IsSucceeded(target, damageType))
		{
			OnSuccess(target, attacker, damage);
		}
		
		base.OnHitted(attacker, target, damage, damageType);
	}
}
