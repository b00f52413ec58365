/*
 * Spell that creates a new unit stack on an empty hex or one of the player's own. A createUnit
 * element gives the faction as an attribute and the unit type as its text. SummonUnit builds the
 * stats, places the unit, tags it "Summoned" and scales its count by spell power, and
 * RaiseDeadAbility reuses it.
 */
using UnityEngine;
using System.Xml;

public class SummonAbility : MagicAbility
{

    protected string _unitType;
    protected string _unitFaction;

    public SummonAbility()
    {        
    }

	// MAIN INTERFACE -----------------------------

    protected override void LoadAttribute(XmlNode node)
    {
        switch (node.Name)
        {
            case "createUnit":
                // The faction is an attribute of createUnit, and the type is its text.
                _unitFaction = XmlHelper.GetAttr(node, "faction");
                _unitType = node.InnerText;
                break;
            default:
                base.LoadAttribute(node);
                break;
        }
    }

    protected override void OnEffectCallback(GameObject selection, GameUIController ui)
    {
        SummonUnit(ui.CurrentPlayer(), GetHex(selection), _unitFaction, _unitType);
    }

    public override SelectionFlag GetSelectionFlag()
    {
        return SelectionFlag.PlayerOrEmpty;
    }

	public override void Highlight(GameUIController ui)
	{
		base.Highlight(ui);
		ui._playground.HighlightHexes(ui.GetAbilityTarget(), 1);
		ui._pathController.HidePath();
	}

    public static BattleUnitController SummonUnit(PlayerController player, HexagonController hex, string faction, string type)
    {
        var unitStats = UnitStats.Create(faction, type, 1);

        var newUnit = BattleUnitController.CreateNew(unitStats, hex, player);
        // The passive goes on the stats object the new unit was built from.
        unitStats.PassiveAdd(PassiveAbility.Create("Summoned", newUnit.GetUnitStats()));

        // Scaling happens after placement: a count of 4 at spell power 3 becomes 12.
        unitStats._count *= player.GetSpellPower();

        return newUnit;
    }
}
