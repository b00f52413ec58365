/*
 * Melee attack that becomes a charge after a long enough approach. A charge adds 3 base damage,
 * cannot be countered, and is the only case that triggers the movement effect.
 */
using UnityEngine;

class ChargeAttackAbility : MeeleAttackAbility
{
    // VIRTUAL ---------------------------

    private bool ChargeActive(UnitStats attacker, Path path)
    {
        var pathLength = (path != null) ? path._path.Count : 0;

        // Integer division: 6 max moves and 2 action points mean a charge needs a path of at least
        // 3 hexes.
        int chargeDistance = attacker.GetMaxMoves() / attacker.GetMaxActionPoints();
        var last = GetOccupyingObject<BattleUnitController>(path != null ? path.Last() : null);
        // The path must end on another unit, not on the attacker's own stack.
        return last != null && last._stats != attacker && pathLength >= chargeDistance;
    }

    protected override int CalcBaseDamage(UnitStats attacker, UnitStats tg, Path path)
    {
        var baseDamage = base.CalcBaseDamage(attacker, tg, path);
        // The +3 is added before CalcDamage clamps to 1 and multiplies by stack size.
        return baseDamage + (ChargeActive(attacker, path) ? 3 : 0);
    }

    protected override bool CanBeCountered(UnitStats attacker, UnitStats tg, Path path)
    {
        return base.CanBeCountered(attacker, tg, path) &&
            !ChargeActive(attacker, path);
    }

    protected override string MovementEffect(BattleUnitController unit, Path path)
    {
        bool canMove = path.GetMoveCost() <= unit.Moves;
        // There is no movement effect when the path costs more moves than the unit has.
        return (canMove && ChargeActive(unit._stats, path)) ? base.MovementEffect(unit, path) : string.Empty;
    }
}
