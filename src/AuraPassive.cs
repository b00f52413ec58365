/*
 * Each new round, a living holder plays its configured "effect" visuals and then visits the hexes
 * around its own hex at radius one. For each living unit found there, it rolls against
 * _percentage. On success, enemies receive the _addPassiveEnemy passive, allies receive the
 * _addPassiveFriendly passive, and allies other than the holder are healed by _healFriendly. XML
 * child nodes are matched by exact, case-sensitive name, and unknown names go to the base loader.
 */
using System;
using System.Xml;
using UnityEngine;

public class AuraPassive : PassiveAbility
{
	// Config values
	protected int _healFriendly; 
	/// <summary>
	/// Chance out of 100 that a unit in range is affected; the default of 100 always passes, since
	/// Random.Range(0, 100) yields 0 to 99.
	/// </summary>
	protected int _percentage = 100;
	protected string _addPassiveEnemy = string.Empty;
	protected string _addPassiveFriendly = string.Empty;

	public AuraPassive() : base()
	{
	}

	protected override void LoadAttribute(XmlNode node)
	{
		switch (node.Name)
		{
			case "Percentage":
				_percentage = XmlHelper.GetInt(node, _percentage);
				break;
			case "AddPassiveEnemy":
				_addPassiveEnemy = node.InnerText;
				break;
			case "AddPassiveFriendly":
				_addPassiveFriendly = node.InnerText;
				break;
			case "HealFriendly":
				_healFriendly = XmlHelper.GetInt(node, _healFriendly);
				break;
			default:
				base.LoadAttribute(node);
				break;
		}
	}

	// Templated pasiive ability methods
	public override void OnNewRound(BattleUnitController unit)
	{
		if (unit.IsDead())
		{
			return;
		}

		// Show effects
		foreach (Tuple<string, string> e in _effects)
		{
			if (e.First == "effect")
			{
				FX.Effect.Create(unit, e.Second, e.First);
			}
		}

		// Try to find in surroundings
		HexagonController center = unit.Hex;
		MapController map = center ? center.GetMap() : null;
		if (!map)
		{
			return;
		}
		
		map.ForHexesAround<HexagonController>(center, 1, hex =>
		                               {
			GameObjectController o = hex.OccupiedBy;
			BattleUnitController target = o ? o as BattleUnitController : null; 
			if (!target || target.IsDead())
			{
				return false;
			}

			// Check chances
			if (UnityEngine.Random.Range(0, 100) >= _percentage)
			{
				return false;
			}
				
			// Add passives
			if (_addPassiveEnemy != string.Empty && target.GetOwner() != unit.GetOwner())
			{
				PassiveAbility aura = PassiveAbility.Create(_addPassiveEnemy, null);
				target.AddPassive(aura);
			}
			if (_addPassiveFriendly != string.Empty && target.GetOwner() == unit.GetOwner())
			{
				PassiveAbility aura = PassiveAbility.Create(_addPassiveFriendly, null);
				target.AddPassive(aura);
			}

			// Heal friendly
			if (_healFriendly > 0 && target.GetOwner() == unit.GetOwner() && target != unit)
			{
				target.Heal(_healFriendly);

				FX.Effect.Create(target, "heal", "effect");
			}
			// Keep searching, just do the affect on return true;
			return false;
		});
	}
}
