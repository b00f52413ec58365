using System.Xml;
using UnityEngine;

/// <summary>
/// Heals the attacker by a percentage of damage dealt.
/// </summary>
public class LifeStealPassive : PassiveAbility
{
	// Ugly access for SpellEffects actions
	public int _percentage;
	
	public LifeStealPassive()
		: base()
	{
	}
	
	protected override void LoadAttribute(XmlNode node)
	{
		switch (node.Name)
		{
			case "Percentage":
				_percentage = XmlHelper.GetInt(node, _percentage);
				break;
			default:
				base.LoadAttribute(node);
				break;
		}
	}
	
	// Overriden
	public override void OnHit(BattleUnitController attacker, BattleUnitController target, int damage, DamageType damageType)
	{
		// No heal for zero damage or a zero percentage, but the base still runs.
		if (damage < 1 || _percentage < 1)
		{
			base.OnHit(attacker, target, damage, damageType);
			return;
		}
		// Rounded up, e.g. 7 damage at 30 percent heals 3.
		int heal = Mathf.CeilToInt(((float)damage*_percentage)/100.0f);
		if (heal < 1)
		{
			heal = 1;
		}
		attacker.Heal(heal);
		// Base runs last so a destroy-on-hit removal follows the heal.
		base.OnHit(attacker, target, damage, damageType);
	}
}
