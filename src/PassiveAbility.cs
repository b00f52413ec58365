/*
 * Base of every passive: stat modifiers, income values and effect names loaded from XML, plus
 * virtual callbacks for creation, rounds, turns, movement, hits and AI thinking. Create looks a
 * passive up by name in spells/PassivesList and records its source, defaulting to the passive
 * itself. Instantiate returns the same object here, while DeepCopyPassive returns a copy filled by
 * Clone. OnCreate runs Refresh first, then adjusts the unit's moves and action points.
 */
using System.Collections.Generic;
using System;

using System.Xml;
using UnityEngine;

public class PassiveAbility : Ability, IPassiveSource
{
	/// <summary>
	/// Holds (type, name) pairs from Effect nodes; subclasses act on those typed "effect" or
	/// "enchantment".
	/// </summary>
	protected List<Tuple<string, string>> _effects = new List<Tuple<string, string>>();
	
	/// <summary>
	/// Flat modifiers read from XML; in this class OnCreate applies Moves, MovementMult and
	/// ActionPoints, and OnNewRound applies DamagePerRound.
	/// </summary>
	public int Defense;
	public int Resistence;
	public float MeeleResist;
	public float RangedResist;
	public float MagicResist;
	public int MeeleAttack;
	public int RangedAttack;
	public int DamagePerRound;
	public int ActionPoints;
	public int Lives;
	public int Mana;
	public int Moves;
	public float BlockChance;
	public float MovementMult = 1.0f;
	public bool _destroyOnHit;
	
	// GoldIncome for hero income
	protected int _goldIncome;
	protected int _manaIncome;
	
	/* Some passive effect have one source, e.g. artifacts
	 * etc. Setting one source, we may know what spell
	 * send the passive 
	 */
	public enum Priority
	{
		None = 0,
		Spell,
		Artifact,
		Base, // Base for unitsconfig
		/// <summary>
		/// Mod and Default share None's value 0, so priority checks cannot tell them apart from
		/// None.
		/// </summary>
		Mod = None,
		Default = None
	};
	/// <summary>
	/// Records what granted the passive; Create sets it to the passive itself when no source is
	/// given.
	/// </summary>
	public IPassiveSource _source;

	protected PassiveAbility() : base()
	{
	}
	
	// Ability management

	public virtual PassiveAbility Instantiate()
	{
		return this;
	}
	
	public virtual void Clone(PassiveAbility src)
	{
		_name = src._name;
		_info = src._info;
		_source = src._source;
		
		// Parameters
		Defense = src.Defense;
		Resistence = src.Resistence;
		MeeleResist = src.MeeleResist;
		RangedResist = src.RangedResist;
		MagicResist = src.MagicResist;
		MeeleAttack = src.MeeleAttack;
		RangedAttack = src.RangedAttack;
		DamagePerRound = src.DamagePerRound;
		ActionPoints = src.ActionPoints;
		Lives = src.Lives;
		Mana = src.Mana;
		Moves = src.Moves;
		BlockChance = src.BlockChance;
		MovementMult = src.MovementMult;
		_goldIncome = src._goldIncome;
		_manaIncome = src._manaIncome;
		_destroyOnHit = src._destroyOnHit;
		
		// The effect list is shared by reference with the source, not copied.
		_effects = src._effects;
	}
	
	public virtual void Refresh()
	{
		// Do nothing
	}

	// Xml Configurable
	protected override void LoadAttribute(XmlNode node)
	{
		switch (node.Name.ToLower())
		{
			case "meeleattack":
				MeeleAttack = XmlHelper.GetInt(node, 0);
				break;
			case "rangedattack":
				RangedAttack = XmlHelper.GetInt(node, 0);
				break;
			case "defense":
				Defense = XmlHelper.GetInt(node, 0);
				break;
			case "resistence":
				Resistence = XmlHelper.GetInt(node, 0);
				break;
			case "meeleresist":
				MeeleResist = XmlHelper.GetFloat(node, MeeleResist);
				break;
			case "rangedresist":
				RangedResist = XmlHelper.GetFloat(node, RangedResist);
				break;
			case "magicresist":
				MagicResist = XmlHelper.GetFloat(node, MagicResist);
				break;
			case "damageperround":
				DamagePerRound = XmlHelper.GetInt(node, 0);
				break;
			case "actionpoints":
				ActionPoints = XmlHelper.GetInt(node, 0);
				break;
			case "lives":
				Lives = XmlHelper.GetInt(node, 0);
				break;
			case "mana":
				Mana = XmlHelper.GetInt(node, 0);
				break;
			case "moves":
				Moves = XmlHelper.GetInt(node, 0);
				break;
			case "blockchance":
				BlockChance = XmlHelper.GetFloat(node, BlockChance);
				break;
			case "movementmult":
				MovementMult = XmlHelper.GetFloat(node, MovementMult);
				break;
			case "destroyonhit":
				_destroyOnHit = XmlHelper.GetBool(node, false);
				break;
			case "info":
				_info = node.InnerText;
				break;
			case "goldincome":
				_goldIncome = XmlHelper.GetInt(node, 0);
				break;
			case "manaincome":
				_manaIncome = XmlHelper.GetInt(node, 0);
				break;
			case "effect":
				// Each Effect node appends another pair, so several can be listed.
				_effects.Add(new Tuple<string, string>(XmlHelper.GetAttr(node, "type"), XmlHelper.GetAttr(node, "name")));
				break;
			default:
				base.LoadAttribute(node);
				break;
		}
	}

	// Callbacks
	public virtual void OnCreate(BattleUnitController unit)
	{
		Refresh();
		
		// Recalc moves
		if (MovementMult != 1.0f || Moves != 0)
		{
			// Flat moves are added before multiplying and the result truncates: 5 moves with Moves
			// 1 and MovementMult 1.5 give 9, while 5 with 0.5 gives 2.
			unit.SetMoves((int)(MovementMult*(unit.Moves + Moves)));
		}
		
		// Add action points
		if (ActionPoints != 0)
		{
			unit.SetActionPoints(unit.GetActionPoints() + ActionPoints);
		}
	}
	public virtual void OnDeath(BattleUnitController unit) {}
	public virtual void OnDestroy(BattleUnitController unit) {}

	// Interupt for special handling in primitive acts in combat
	public virtual void OnBattleStart(BattleUnitController unit) {}
	public virtual void OnNewRound(BattleUnitController unit)
	{
		if (DamagePerRound > 0)
		{
			unit.Damage(DamagePerRound);
		}
	}

	public virtual void OnNewTurn(BattleUnitController unit) {}
	public virtual void OnEndTurn(BattleUnitController unit) {}

	public virtual void OnStartMoving() {}
	public virtual void OnEndMoving() {}

	public virtual void OnHitted(BattleUnitController attacker, BattleUnitController target, int damage, DamageType damageType) {}
	public virtual void OnHit(BattleUnitController attacker, BattleUnitController target, int damage, DamageType damageType)
	{
		// With DestroyOnHit set, the passive is removed from the attacker after its first hit.
		if (_destroyOnHit)
		{
			attacker.RemovePassive(this);
		}
	}

	// Called for AI for using this passive, by default nothing happens
	// Return should unitcontroller just stop thinking
	public virtual bool OnBattleThink(BattleUIController ui, BattleUnitController unit)
	{
		return true;
	}

public virtual PassiveAbility.Priority GetPriority() { return PassiveAbility.Priority.None; }
/// <summary>
/// Qualifies when the source reports None or Spell; a passive that is its own source qualifies
/// through its default GetPriority of None.
/// </summary>
public bool IsBattlePassive() { return (_source.GetPriority() == PassiveAbility.Priority.None || _source.GetPriority() == PassiveAbility.Priority.Spell); }

	public virtual int GetIncome(PlayerController player, ResourceType resource)
	{
		// Only GOLD and MANA return configured values; every other resource yields 0.
		if (resource == ResourceType.GOLD)
		{
			return _goldIncome;
		}
		else if (resource == ResourceType.MANA)
		{
			return _manaIncome;
		}
		else
			return 0;
	}

	public static PassiveAbility Create(string name, IPassiveSource source)
	{
		// An empty name returns null without a lookup, and a missing entry logs an error and also
		// returns null, so callers must handle null.
		if (name.Length == 0)
		{
			return null;
		}

		// The name must match an Ability element's name attribute exactly.
		XmlNode node = XmlHelper.LoadXml("spells/PassivesList", "Ability[@name='" + name + "']");
		if (node == null)
		{
			Debug.LogError("Passive ability '" + name + "' not found.");
			return null;
		}

		PassiveAbility passive = Ability.Create(node) as PassiveAbility;
		passive._source = source != null ? source : passive;
		return passive;
	}
}
