/*
 * Magic damage spell that hits every unit within a radius of the chosen hex. XML sets the damage,
 * radius, hit count and which targets may be chosen. The effect callback calls CauseDamage, which
 * scales damage by the caster's spell power and reports each hit through EventController.OnDamage
 * with no attacker.
 */
using UnityEngine;
using System.Xml;

public class DamageSpellAbility : MagicAbility
{
    protected int _damage = 0;
    /// <summary>
    /// Radius counts so that 1 means the target hex alone.
    /// </summary>
    protected int _area = 1;
    
    protected int _count = 1;

    protected SelectionFlag _selectionFlag = SelectionFlag.EnemyUnit;

    public DamageSpellAbility()
    {
        
    }

    public int NumOfHits()
    {
        // Returns the configured hit count; nothing in this class loops on it.
        return _count;
    }

	// MAIN INTERFACE -----------------------------

    protected override void LoadAttribute(XmlNode node)
    {
        switch (node.Name)
        {
            case "damage":
                _damage = XmlHelper.GetInt(node, _damage);
                break;
            case "area":
                _area = XmlHelper.GetInt(node, _area);
                break;
            case "count":
                _count = XmlHelper.GetInt(node, _count);
                break;
            case "target":
                // Enum.Parse expects a SelectionFlag name spelled exactly.
                _selectionFlag = (SelectionFlag)System.Enum.Parse(typeof(SelectionFlag), node.InnerText);
                break;
            default:
                base.LoadAttribute(node);
                break;
        }
    }

    public override SelectionFlag GetSelectionFlag()
    {
        return _selectionFlag;
    }

    public static int CalcDamage(int baseDamage, UnitStats tg)
    {
        // Resistance is subtracted first, then the result is clamped to at least 1. Base 16
        // against resistance 5 gives 11, and against 20 gives 1, before the target's own
        // adjustment.
        int damage = baseDamage - tg.Resistence();
        if (damage < 1)
        {
            damage = 1;
        }
        damage = tg.CalcRealDamage(damage, DamageType.Magic);

        return damage;
    }

    public int CalcDamage(PlayerController player, UnitStats tg)
    {
        // Base damage scales with spell power: 8 at power 2 gives 16.
        return CalcDamage(_damage * player.GetSpellPower(), tg);
    }

    protected void CauseDamage(GameObject selection, GameUIController ui)
    {
        HexagonController hex = GetHex(selection);
        // Passing _area - 1 turns the configured area into rings around the target, so area 2
        // covers the target and its neighbours.
        ui._playground.ForHexesAround<HexagonController>(hex, _area - 1, (h) =>
        {
            BattleUnitController unit = GetOccupyingObject<BattleUnitController>(h.gameObject);
            // Empty hexes and objects without stats are skipped.
            if (unit != null && unit._stats != null)                
            {
                EventController.OnDamage(null, unit, CalcDamage(ui.CurrentPlayer(), unit._stats), DamageType.Magic);
            }
            return false;
        });
    }


    protected override void OnEffectCallback(GameObject selection, GameUIController ui)
    {
        CauseDamage(selection, ui);
    }


	public override void Highlight(GameUIController ui)
	{
		// The highlight gets _area as it is and does not call base Highlight.
		ui._playground.HighlightHexes(ui.GetAbilityTarget(), _area);
		ui._pathController.HidePath();
	}

}
