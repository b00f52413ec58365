/*
 * Hidden type marker; FriendlyBuffPassive never buffs units that carry it.
 */
using UnityEngine;

class ThingType : UnitTypePassive
{
	public ThingType()
		: base()
	{
	}
}
