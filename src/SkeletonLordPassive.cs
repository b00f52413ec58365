/*
 * Limits the inherited friendly buff to allies that carry the SkeletonType passive.
 */
using UnityEngine;

public class SkeletonLordPassive : FriendlyBuffPassive
{
	public SkeletonLordPassive()
		: base()
	{
	}

	protected override bool IsValidTarget(BattleUnitController unit, BattleUnitController target)
	{
		return base.IsValidTarget(unit, target) && target.HasPassive<SkeletonType>();
	}
}
