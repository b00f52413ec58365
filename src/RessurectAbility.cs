/*
 * Revives the top corpse on a hex where it lies, restoring part of the stack scaled by the owner's
 * spell power and the unit's level.
 */
using UnityEngine;

public class RessurectAbility : RaiseDeadAbility
{
    public RessurectAbility()
    {
        
    }

	// MAIN INTERFACE -----------------------------

    public override SelectionFlag GetSelectionFlag()
    {
        return SelectionFlag.DeadUnit;
    }

    public static void Ressurect(BattleUnitController target, float numUnits)
    {
        // The whole part of numUnits becomes the creature count.
        target._stats._count = (int)numUnits;

        float numWounded = numUnits - target._stats._count;
        // With no fractional part, the top creature is healed by its full lives.
        if (numWounded < 0.00001)
        {
            target.Heal(target.GetMaxLives());
        }
        else
        {
            target._stats._count += 1;
            // The fraction becomes one extra creature: 2.6 with 10 lives per creature gives a
            // count of 3 and a heal of 6.
            target.Heal((int)(numWounded * target.GetMaxLives()));
        }
        target.PlayRessurect();
    }

    protected override void OnEffectCallback(GameObject selection, GameUIController ui)
    {
        BattleHexagonController hex = GetHex(selection).GetComponent<BattleHexagonController>();
        BattleUnitController unit = hex.GetTopCorpse();
        unit.SetField(hex.gameObject, false);
        
        float percentage = 1.0f;

        // Heroes get 0.2, level 1 gets 1.0, level 2 gets 0.5 and level 3 gets 0.3, each times
        // spell power; other levels get 1.0 unscaled. Level 2 at power 3 gives 1.5 creatures.
        if (unit._stats.GetUnitType() == UnitStats.Type.HERO) {
            percentage = 0.2f * unit.GetOwner().GetSpellPower();
        } else if (unit._stats.Level == 1) {
            percentage = 1.0f * unit.GetOwner().GetSpellPower();
        } else if (unit._stats.Level == 2) {
            percentage = 0.5f * unit.GetOwner().GetSpellPower();
        } else if (unit._stats.Level == 3) {
            percentage = 0.3f * unit.GetOwner().GetSpellPower();
        }

        Ressurect(unit, percentage);
    } 
}
