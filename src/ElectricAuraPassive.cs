/*
 * An aura variant that reaches two steps out and touches only living enemy units. Each new round
 * it plays its "effect" visuals. Every enemy that passes the _percentage roll receives the
 * _addPassiveEnemy passive. Magic damage, computed by DamageSpellAbility.CalcDamage from the XML
 * Damage value, is dealt only to enemies exactly one step away. This method replaces the base
 * round logic entirely, so the friendly passive and heal settings have no effect here.
 */
using System;
using System.Xml;
using UnityEngine;

public class ElectricAuraPassive : AuraPassive
{
	private int _damage;

	public ElectricAuraPassive()
	: base()
	{
	}

	protected override void LoadAttribute(XmlNode node)
	{
		switch (node.Name)
		{
			case "Damage":
				_damage = XmlHelper.GetInt(node, _damage);
				break;
			default:
				base.LoadAttribute(node);
				break;
		}
	}

	public override void OnNewRound(BattleUnitController unit)
	{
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
		
		map.ForHexesAround<HexagonController>(center, 2, hex =>
		{
			GameObjectController o = hex.OccupiedBy;
			BattleUnitController target = o ? o as BattleUnitController : null; 
			if (!target || target.IsDead() || target.GetOwner() == unit.GetOwner())
			{
				return false;
			}
			
			// Check chances
			if (UnityEngine.Random.Range(0, 100) >= _percentage)
			{
				return false;
			}
			
			// Add passives
			if (_addPassiveEnemy != string.Empty)
			{
				target.AddPassive(PassiveAbility.Create(_addPassiveEnemy, null));
			}
			
			// Damage
			if (MapController.FlyDistance(hex, center) == 1)
			{
				EventController.OnDamage(null, target, DamageSpellAbility.CalcDamage(_damage, target._stats), DamageType.Magic);
			}
			// Keep searching, just do the affect on return true;
			return false;
		});
	}
}
