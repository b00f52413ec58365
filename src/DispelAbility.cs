/*
 * Spell that removes the battle passives of the unit on the chosen hex; a hex with no unit is left
 * alone.
 */
using UnityEngine;

public class DispelAbility : MagicAbility
{
    public DispelAbility()
    {
        
    }


    protected override void OnEffectCallback(GameObject selection, GameUIController ui)
    {
        BattleUnitController dest = GetOccupyingObject<BattleUnitController>(selection);
        if (dest)
        {
            dest.RemoveBattlePassives();
        }
    }

    public override SelectionFlag GetSelectionFlag()
    {
        return SelectionFlag.AliveUnit;
    }

	public override void Highlight(GameUIController ui)
	{
		base.Highlight(ui);
		// Only the target hex is marked, and this spell leaves the movement path visible.
		ui._playground.HighlightHexes(ui.GetAbilityTarget(), 1);
	}

}
