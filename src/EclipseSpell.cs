/*
 * Spell with no effect of its own: casting only runs MagicAbility's checks, costs and effect
 * animation.
 */
using UnityEngine;

public class EclipseSpell : MagicAbility
{
    public EclipseSpell()
    {
        
    }

	// MAIN INTERFACE -----------------------------

	public override AbilityReturn DoAction(GameObject selection, GameUIController ui)
	{
		return base.DoAction(selection, ui);
	}
}
