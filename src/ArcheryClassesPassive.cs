/*
 * Restricts the inherited friendly-buff targeting to allies other than the holder itself whose
 * attack type is "ranged".
 */
using UnityEngine;

public class ArcheryClassesPassive : FriendlyBuffPassive
{
	public ArcheryClassesPassive()
		: base()
	{
	}

	protected override bool IsValidTarget(BattleUnitController unit, BattleUnitController target)
	{
		return base.IsValidTarget(unit, target) && unit != target && target._stats.GetAttackType() == "ranged";
	}
}
