/*
 * Hidden type marker that SkeletonLordPassive looks for when picking buff targets.
 */
using UnityEngine;

class SkeletonType : UnitTypePassive
{
	public SkeletonType()
		: base()
	{
	}
}
