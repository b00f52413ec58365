/*
 * A timed, deep-copied passive. Refresh, which the base OnCreate runs, sets the rounds left to
 * DurationRounds; each new round counts this down, and the passive removes itself at zero. For
 * example, a duration of 2 drops to 1 and then to 0, and the passive is removed in the second
 * round. The default of -1 never reaches zero, so such a buff stays until it is removed elsewhere.
 * On creation it spawns one visual per "enchantment" effect, forwards movement start and end to
 * them, and destroys them in OnDestroy.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

class BuffPassive : DeepCopyPassive
{
	// Config properties
	private int _duration = -1;
	// private data
	private int _roundsLeft = -1;
	List<FX.Enchantment> _enchantments = new List<FX.Enchantment>();

	public BuffPassive()
		: base()
	{
	}
	
	/// <summary>
	/// Reports the rounds remaining rather than the configured duration.
	/// </summary>
	public int GetDuration()
	{
		return _roundsLeft;
	}

	public override void Clone(PassiveAbility passive)
	{
		base.Clone(passive);
		BuffPassive o = passive as BuffPassive;
		_duration = o._duration;
		_roundsLeft = o._roundsLeft;
	}

	public override void Refresh()
	{
		_roundsLeft = _duration;
	}

	protected override void LoadAttribute(XmlNode node)
	{
		switch (node.Name.ToLower())
		{
			case "durationrounds":
				_duration = XmlHelper.GetInt(node, _duration);
				break;
			default:
				base.LoadAttribute(node);
				break;
		}
	}

	// Overriden
	public override void OnNewRound(BattleUnitController unit)
	{
		base.OnNewRound(unit);
		if (_roundsLeft > 0)
		{
			_roundsLeft--;
		}
		if (_roundsLeft == 0)
		{
			unit.RemovePassive(this);
		}
	}

	public override void OnCreate(BattleUnitController unit)
	{
		base.OnCreate(unit);
		foreach (Tuple<string, string> e in _effects)
		{
			if (e.First == "enchantment")
			{
				_enchantments.Add(FX.Enchantment.Create(unit, e.Second));
			}
		}
	}

	public override void OnStartMoving()
	{
		foreach (FX.Enchantment e in _enchantments)
		{
			e.OnStartMoving();
		}
	}

	public override void OnEndMoving()
	{
		foreach (FX.Enchantment e in _enchantments)
		{
			e.OnEndMoving();
		}
	}

	public override void OnDestroy(BattleUnitController unit)
	{
		base.OnDestroy(unit);
		foreach (FX.Enchantment e in _enchantments)
		{
			e.Destroy();
		}
		_enchantments.Clear();
	}
}
