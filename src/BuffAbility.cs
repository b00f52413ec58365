/*
 * Spell that heals a living unit, gives it a passive, or both, as set by the "heal" and
 * "addPassive" elements. MagicAbility's effect callback finds the unit on the chosen hex and calls
 * ApplyBuff.
 */
using UnityEngine;
using System.Xml;

public class BuffAbility : MagicAbility, IPassiveSource
{
    public int _heal = 0;
    public string _addPassive = string.Empty;    
   
    public BuffAbility()
    {
        
    }

    public PassiveAbility.Priority GetPriority()
    {
        // Passives created with this ability as their source carry spell priority.
        return PassiveAbility.Priority.Spell;
    }

    bool HasPersistentEffect()
    {
        return _addPassive != string.Empty;
    }

	// MAIN INTERFACE -----------------------------

    protected override void LoadAttribute(XmlNode node)
    {
        switch (node.Name)
        {
            case "addPassive":
                _addPassive = node.InnerText;
                break;
            case "heal":
                _heal = XmlHelper.GetInt(node);
                break;
            default:
                base.LoadAttribute(node);
                break;
        }
    }
   
    public override SelectionFlag GetSelectionFlag()
    {
        return SelectionFlag.AliveUnit;
    }

    public void ApplyBuff(Transform target, BattleUnitController unit, GameUIController ui) 
    {
        if (_heal > 0)
        {
            // Healing scales with the casting player's spell power: heal 5 at power 3 restores 15.
            unit.Heal(_heal * ui.CurrentPlayer().GetSpellPower());
        }

        if (_addPassive != string.Empty)
        {
            // Each cast creates a new passive instance with this ability as its source.
            var passive = PassiveAbility.Create(_addPassive, this);
            unit.AddPassive(passive);
        }
    }

    protected override void OnEffectCallback(GameObject selection, GameUIController ui)
    {
        BattleUnitController unit = GetOccupyingObject<BattleUnitController>(selection);
        if (unit)
        {
            ApplyBuff(unit.transform, unit, ui);
        }
    }

    public bool CanApplyBuff(UnitStats unit)
    {
        // A buff that adds a passive can always be cast; a heal-only buff needs the unit to be
        // below full lives.
        return HasPersistentEffect() || (unit.GetLives() < unit.GetMaxLives());
    }

	public override void Highlight(GameUIController ui)
	{
		base.Highlight(ui);
		// Marks only the target hex and hides the movement path while aiming.
		ui._playground.HighlightHexes(ui.GetAbilityTarget(), 1);
		ui._pathController.HidePath();
	}

}
