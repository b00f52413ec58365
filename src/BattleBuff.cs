/*
 * A deep-copied passive that creates the passive named by its AddPassive node, matched
 * case-insensitively, and attaches it to the same unit when it is created on that unit. Clone
 * copies that name, so instances made by Instantiate keep it.
 */
using System;
using System.Xml;
using UnityEngine;

class BattleBuff : DeepCopyPassive
{
	private string _addPassive = string.Empty;

	public BattleBuff()
		: base()
	{
	}

	public override void Clone(PassiveAbility passive)
	{
		base.Clone(passive);
		BattleBuff o = passive as BattleBuff;
		_addPassive = o._addPassive;
	}

	protected override void LoadAttribute(XmlNode node)
	{
		switch (node.Name.ToLower())
		{
			case "addpassive":
				_addPassive = node.InnerText;
				break;
			default:
				base.LoadAttribute(node);
				break;
		}
	}

	protected virtual PassiveAbility AddPassive(BattleUnitController unit)
	{
		PassiveAbility passive = PassiveAbility.Create(_addPassive, null);
		passive = unit.AddPassive(passive);
		return passive;
	}

	// Overriden
	public override void OnCreate(BattleUnitController unit)
	{
		base.OnCreate(unit);
		this.AddPassive(unit);
	}
}
