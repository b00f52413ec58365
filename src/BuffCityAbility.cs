/*
 * Spell cast on a town that attaches itself to the town as a buff. GoldBonus and
 * PopulationGrowthBonus are read from XML child elements with exactly those names and stay on the
 * ability object the town holds.
 */
using UnityEngine;
using System.Xml;

public class BuffCityAbility : MagicAbility
{
    public int      GoldBonus;
    public float    PopulationGrowthBonus;

    public BuffCityAbility()
    {
        
    }

    // MAIN INTERFACE -----------------------------

    protected override void LoadAttribute(XmlNode node)
    {
        switch (node.Name)
        {
            case "GoldBonus":
                GoldBonus = XmlHelper.GetInt(node);
                break;
            case "PopulationGrowthBonus":
                PopulationGrowthBonus = XmlHelper.GetFloat(node);
                break;
            default:
                base.LoadAttribute(node);
                break;
        }
    }
   
    public override SelectionFlag GetSelectionFlag()
    {
        // The flags are OR-ed, so any of the three selection kinds is accepted.
        return SelectionFlag.PlayerUnit | SelectionFlag.SelectedUnit | SelectionFlag.Town;
    }

    public override AbilityReturn DoAction(GameObject selection, GameUIController ui)
    {
        TownController town = selection.GetComponent<TownController>();
        // Non-town selections are rejected before base.DoAction, so a failed cast spends no mana
        // and exhausts no unit.
        if (town == null)
            return AbilityReturn.Failed;

        base.DoAction(selection, ui);
                
        // The town keeps a reference to this ability, not a copy of its numbers.
        town.AddBuff(this);
        return AbilityReturn.CanDeselect;
    }

	public override void Highlight(GameUIController ui)
	{
		base.Highlight(ui);
		ui._playground.HighlightHexes(ui.GetAbilityTarget(), 1);
		ui._pathController.HidePath();
	}
}
