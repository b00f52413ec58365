/*
 * Spell that destroys one of the caster's own units to give its owner mana. It adds a "No Corpse"
 * passive, credits half the stack's total lives as mana, then deals magic damage equal to the
 * total lives. This effect does not use BuffAbility's heal and passive fields.
 */
using UnityEngine;
using System.Xml;

public class SacrificeSpell : BuffAbility
{
    int _manaRestore = 5;


    public SacrificeSpell()
    {
        
    }

	// MAIN INTERFACE -----------------------------

    protected override void LoadAttribute(XmlNode node)
    {
        switch (node.Name)
        {            
            case "manaRestore":
                _manaRestore = XmlHelper.GetInt(node, _manaRestore);
                break;
                
            default:
                base.LoadAttribute(node);
                break;
        }
    }

    protected override void OnEffectCallback(GameObject selection, GameUIController ui)
    {
        BattleUnitController unit = GetOccupyingObject<BattleUnitController>(selection);
        // The passive is added before the killing damage.
        unit._stats.PassiveAdd(PassiveAbility.Create("No Corpse", unit.GetUnitStats()));
        PlayerController player = unit.GetOwner();
        // Integer division: 45 total lives grant 22 mana.
        int manaAmount = unit._stats.GetTotalLives() / 2;
        player.AddMana(manaAmount);
        // Damage equal to the stack's total lives, as magic, kills it.
        EventController.OnDamage(null, unit, unit._stats.GetTotalLives(), DamageType.Magic);
    }

    public override SelectionFlag GetSelectionFlag()
    {
        // Only the player's own units can be chosen.
        return SelectionFlag.PlayerUnit;
    }

	public override void Highlight(GameUIController ui)
	{
		base.Highlight(ui);
		ui._playground.HighlightHexes(ui.GetAbilityTarget(), 1);
		ui._pathController.HidePath();
	}


}
