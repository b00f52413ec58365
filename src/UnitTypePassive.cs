/*
 * Base for type marker passives; it only hides them from the GUI.
 */
using UnityEngine;

class UnitTypePassive : PassiveAbility
{
	public UnitTypePassive() : base()
	{
	}
	
	public override bool VisibleInGui()
	{
		return false;
	}
}
