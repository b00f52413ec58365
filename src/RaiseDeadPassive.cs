/*
 * Fires only when the struck unit is dead and lacks NoCorpseAbility, then applies the inherited
 * hit checks.
 */
using UnityEngine;

public class RaiseDeadPassive : OnHitPassive
{
	public RaiseDeadPassive()
		: base()
	{
	}
	
	protected override bool IsSucceeded(BattleUnitController target, DamageType damageType)
	{
		if (!target.IsDead() || target.HasPassive<NoCorpseAbility>())
			return false;
		
		return base.IsSucceeded(target, damageType);
	}
}
