/*
 * At battle start it creates the passive named by AddPassive, with itself as source, and adds it
 * to each valid unit among the owner's battle units. When the holder dies, it removes every
 * passive sourced from it on the units that are still valid. Valid targets exclude fortifications,
 * dead units and units with ThingType; subclasses narrow this further.
 */
using System;
using System.Xml;
using UnityEngine;

public class FriendlyBuffPassive : PassiveAbility
{
	private string _addPassive = string.Empty;
	
	public FriendlyBuffPassive()
		: base()
	{
	}
	
	protected override void LoadAttribute(XmlNode node)
	{
		switch (node.Name)
		{
			case "AddPassive":
				_addPassive = node.InnerText;
				break;
			default:
				base.LoadAttribute(node);
				break;
		}
	}

	// Overriden
	protected virtual bool IsValidTarget(BattleUnitController unit, BattleUnitController target)
	{
		if (target._stats.GetUnitType() == UnitStats.Type.FORTIFICATION)
			return false;
		return !target.IsDead() && !target.HasPassive<ThingType>();
	}
	
	// Templated pasiive ability methods
	public override void OnBattleStart(BattleUnitController unit)
	{
		base.OnBattleStart(unit);
		PassiveAbility passive = PassiveAbility.Create(_addPassive, this);
		foreach (Transform child in unit.GetOwner()._battleUnits)
		{
			BattleUnitController target = child.gameObject.GetComponent<BattleUnitController>();
			if (IsValidTarget(unit, target))
			{
				target.AddPassive(passive);
			}
		}
	}

	public override void OnDeath(BattleUnitController unit)
	{
		base.OnDeath(unit);
		foreach (Transform child in unit.GetOwner()._battleUnits)
		{
			BattleUnitController target = child.gameObject.GetComponent<BattleUnitController>();
			// Units that died after battle start fail this check, so their passives from this
			// source are not removed.
			if (IsValidTarget(unit, target))
			{
				target.RemovePassiveWithSource(this);
			}
		}
	}
}
