/*
 * Base for passives that add attack in combat: it reads an AttackBonus value from XML and offers
 * an overridable bonus hook whose default adds nothing.
 */
using System.Xml;
using UnityEngine;

class AttackBonusPassive : PassiveAbility
{
	public int _attackBonus;

	public AttackBonusPassive()
	: base()
	{
	}

	protected override void LoadAttribute(XmlNode node)
	{
		switch (node.Name)
		{
			case "AttackBonus":
				_attackBonus = XmlHelper.GetInt(node, _attackBonus);
				break;
			default:
				base.LoadAttribute(node);
				break;
		}
	}

	// Special template methods
	public virtual int CalcBonusAttack(UnitStats attacker, UnitStats target, bool isCounter)
	{
		return 0;
	}
}
