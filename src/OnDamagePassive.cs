/*
 * Shared trigger logic for passives that react to damage; subclasses choose which hit event calls
 * IsSucceeded and then OnSuccess. IsSucceeded rejects fortifications, damage types outside the
 * configured flag set, targets in the wrong alive or dead state, and an active cooldown, then
 * rolls against _percentage. OnSuccess applies each configured outcome in order: add a passive to
 * the other unit, cast a spell on it, damage it, heal self, play an effect, then restart the
 * cooldown. The cooldown ticks once at battle start and once per new round.
 */
using System;
using System.Xml;
using UnityEngine;

public class OnDamagePassive : DeepCopyPassive
{
	// Config properties
	protected int _percentage = 100;
	protected int _dealDamage;
	protected int _healSelf;
	protected int _coolDown;
	protected bool _aliveTarget = true; // True if you want only alive target true, dead false, dead target on hitted
	protected string _effect = string.Empty;
	/// <summary>
	/// _addPassive and _castSpell stay null unless configured, and OnSuccess tests them against
	/// null rather than empty.
	/// </summary>
	protected string _addPassive;
	protected string _castSpell;
	/// <summary>
	/// Holds DamageType flags, with each DamageType node passing its parsed value to SetFlag; 0
	/// skips the type filter in IsSucceeded.
	/// </summary>
	protected int _damageType;

	// private data
	private int _coolDownLeft;

	public OnDamagePassive()
		: base()
	{
	}
	
	public override void Clone(PassiveAbility src)
	{
		base.Clone(src);
		
		OnDamagePassive o = src as OnDamagePassive;
		_percentage = o._percentage;
		_dealDamage = o._dealDamage;
		_healSelf = o._healSelf;
		_coolDown = o._coolDown;
		_addPassive = o._addPassive;
		_castSpell = o._castSpell;
		_damageType = o._damageType;
		_aliveTarget = o._aliveTarget;
		_effect = o._effect;
	}

	public override void Refresh()
	{
		base.Refresh();
		
		// Starting at the full cooldown means that with Cooldown 2, the battle-start tick leaves 1
		// and the first new round leaves 0, after which the trigger can fire.
		_coolDownLeft = _coolDown;
	}
	
	protected override void LoadAttribute(XmlNode node)
	{
		switch (node.Name)
		{
			case "Percentage":
				_percentage = XmlHelper.GetInt(node, _percentage);
				break;
			case "DealDamage":
				_dealDamage = XmlHelper.GetInt(node, _dealDamage);
				break;
			case "HealSelf":
				_healSelf = XmlHelper.GetInt(node, _healSelf);
				break;
			case "AddPassive":
				_addPassive = node.InnerText;
				break;
			case "CastSpell":
				_castSpell = node.InnerText;
				break;
			case "AliveTarget":
				_aliveTarget = XmlHelper.GetBool(node, false);
				break;
			case "DamageType":
				UnityHelper.SetFlag(ref _damageType, (byte)Extensions.ToEnum<DamageType>(node.InnerText, true));
				break;
			case "Effect":
				_effect = node.InnerText;
				break;
			case "Cooldown":
				_coolDown = XmlHelper.GetInt(node, 0);
				break;
			default:
				base.LoadAttribute(node);
				break;
		}
	}
	
	// Overriden
	public override void OnBattleStart(BattleUnitController unit)
	{
		base.OnBattleStart(unit);
		
		// Cooldown tick
		if (_coolDown > 0)
		{
			// The counter is not clamped and can fall below zero; IsSucceeded only tests > 0, so a
			// negative value still counts as ready.
			_coolDownLeft--;
		}
	}
	
	public override void OnNewRound(BattleUnitController unit)
	{
		base.OnNewRound(unit);
		
		// Cooldown tick
		if (_coolDown > 0)
		{
			_coolDownLeft--;
		}
	}
	
	protected virtual bool IsSucceeded(BattleUnitController target, DamageType damageType)
	{
		if (target.GetUnitStats().GetUnitType() == UnitStats.Type.FORTIFICATION)
			return false;
		
		if (_damageType > 0 && !UnityHelper.HasFlag(_damageType, (byte)damageType))
			return false;
		
		// With the default true, a dead target is rejected; with false, only dead targets pass.
		if (_aliveTarget == target.IsDead())
		{
			return false;
		}
		
		if (_coolDown > 0 && _coolDownLeft > 0)
		{
			return false;
		}
		
		// A draw of 0 to 99 below the percentage: 0 never succeeds, 100 always does.
		return UnityEngine.Random.Range(0, 100) < _percentage;
	}
	
	protected virtual void OnSuccess(BattleUnitController self, BattleUnitController enemy, int damage)
	{
		if (_addPassive != null)
		{
			PassiveAbility passive = PassiveAbility.Create(_addPassive, null);
			enemy.AddPassive(passive);
		}
		if (_castSpell != null)
		{
			MagicAbility spell = ConfigStatsProvider.GetSpell(_castSpell); // copy no need
			GameController game = enemy.transform.root.GetComponent<GameController>();
			spell.DoEffect(enemy.gameObject, game._ui);
		}
		if (_dealDamage != 0)
		{
			enemy.Damage(_dealDamage);
		}
		if (_healSelf != 0)
		{
			self.Heal(_healSelf);
		}
		
		if (_effect != string.Empty)
		{
			FX.Effect effect = FX.Effect.Create(self, _effect, "effect");
			effect.Destroy();
		}
		
		// Cooldown
		if (_coolDown > 0)
		{
			// Restarting the counter here blocks further triggers until enough rounds have ticked
			// it back down.
			_coolDownLeft = _coolDown;
		}
	}
}
