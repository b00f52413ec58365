/*
 * Summon spell that raises a unit from the top corpse on an empty hex. SelectTarget accepts only
 * empty hexes with a corpse. The effect calls SummonFromCorpse, which removes the corpse and
 * summons a new unit sized by how big the dead stack was in its last battle.
 */
using UnityEngine;

public class RaiseDeadAbility : SummonAbility
{
    public RaiseDeadAbility()
    {        
    }

	// MAIN INTERFACE -----------------------------

    public override AbilityReturn SelectTarget(GameObject selection, GameUIController ui)
    {
        var hex = GetHex(selection).GetComponent<BattleHexagonController>();
        // An occupied hex fails even if corpses lie under it.
        if (hex.OccupiedBy)
        {
            return AbilityReturn.Failed;
        }
        var topCorpse = hex.GetTopCorpse();
        return (topCorpse != null) ? AbilityReturn.Performed : AbilityReturn.Failed;
    }

    protected override void OnEffectCallback(GameObject selection, GameUIController ui)
    {
        Raise(ui.CurrentPlayer(), GetHex(selection));
    }

    public BattleUnitController Raise(PlayerController player, HexagonController hex)
    {
        return SummonFromCorpse(player, hex, _unitFaction, _unitType);
    }

    public static BattleUnitController SummonFromCorpse(PlayerController player, HexagonController hex, string faction, string type)
    {
        var hexController = hex.GetComponent<BattleHexagonController>();
        var corpse = hexController.GetTopCorpse();
        // Read before the corpse is destroyed.
        int oldBattleCount = corpse._stats.GetLastBattleCount();
        hexController.RemoveCorpse(corpse);
        GameObject.Destroy(corpse.gameObject);        
 
        var newUnit = SummonAbility.SummonUnit(player, hex, faction, type);

        // restore wounded nimber of units
        int num = (int)(0.4f * newUnit.GetMaxLives() * oldBattleCount);
        // 40% of the old stack's lives come back: with 10 lives per creature and 7 old creatures,
        // 28 lives give a count of 2 and a remainder of 8. This count replaces the one set by
        // SummonUnit, so spell power has no effect here.
        newUnit._stats._count = num / newUnit.GetMaxLives();
        num -= newUnit._stats._count * newUnit.GetMaxLives();
        if (num > 0)
        {
            newUnit._stats._count += 1;
            // The remainder becomes one extra creature damaged by 2, leaving it 8 of its 10 lives.
            newUnit._stats.Damage(newUnit.GetMaxLives() - num);
        }

        return newUnit;
    }

}
