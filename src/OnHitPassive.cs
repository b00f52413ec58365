/*
 * Fires the damage trigger when the holder lands a hit, applying outcomes to the unit it struck.
 * It then runs the base hit handling, which removes the passive from the attacker if DestroyOnHit
 * is set.
 */
using System;
using UnityEngine;

public class OnHitPassive : OnDamagePassive
{
	public OnHitPassive() : base()
	{
	}
	
	protected override bool IsSucceeded(BattleUnitController target, DamageType damageType)
	{
		if (target.GetUnitStats().GetUnitType() == UnitStats.Type.FORTIFICATION)
			return false;
		
		return base.IsSucceeded(target, damageType);
	}
	
	public override void OnHit(BattleUnitController attacker, BattleUnitController target, int damage, DamageType damageType)
	{
		if (IsSucceeded(target, damageType))
		{
			OnSuccess(attacker, target, damage);
		}
		
		base.OnHit(attacker, target, damage, damageType);
	}
}
