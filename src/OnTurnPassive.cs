/*
 * A battle buff that switches its added passive with turns. With OnEnemyTurn false, the passive is
 * added when a turn begins and removed when it ends; with true, the order is reversed. Both steps
 * run inside PlayAbility callbacks. The overridden AddPassive remembers the last passive added, so
 * Deactivate removes that exact one.
 */
using System;
using System.Xml;
using UnityEngine;

class OnTurnPassive : BattleBuff
{
	private PassiveAbility _addedPassive;
	private bool _onEnemyTurn;

	public OnTurnPassive()
		: base()
	{
	}

	public override void Clone(PassiveAbility passive)
	{
		base.Clone(passive);
		OnTurnPassive o = passive as OnTurnPassive;
		// This copies the reference, so a clone starts out pointing at the source's added passive.
		_addedPassive = o._addedPassive;
		_onEnemyTurn = o._onEnemyTurn;
	}

	protected override void LoadAttribute(XmlNode node)
	{
		switch (node.Name.ToLower())
		{
			case "onenemyturn":
				_onEnemyTurn = XmlHelper.GetBool(node, false);
				break;
			default:
				base.LoadAttribute(node);
				break;
		}
	}

	protected override PassiveAbility AddPassive(BattleUnitController unit)
	{
		_addedPassive = base.AddPassive(unit);
		return _addedPassive;
	}

	private void Activate(BattleUnitController unit)
	{
		unit.PlayAbility(() =>
		{
			AddPassive(unit);
		});
	}

	private void Deactivate(BattleUnitController unit)
	{
		unit.PlayAbility(() =>
		{
			unit.RemovePassive(_addedPassive);
		});
	}

	// Overriden
	public override void OnNewTurn(BattleUnitController unit)
	{
		base.OnNewTurn(unit);
		if (_onEnemyTurn)
			Deactivate(unit);
		else
			Activate(unit);
	}

	public override void OnEndTurn(BattleUnitController unit)
	{
		base.OnEndTurn(unit);
		if (_onEnemyTurn)
			Activate(unit);
		else
			Deactivate(unit);
	}
}
