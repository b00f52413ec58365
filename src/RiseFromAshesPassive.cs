/*
 * Brings a dead unit back to life two rounds after it dies. OnDeath records the field it died on,
 * and OnNewRound counts rounds while the unit stays dead. When the count runs out, the unit is
 * moved to a free field, revived, marked with a No Corpse passive, and this passive is removed.
 */
using UnityEngine;

public class RiseFromAshesPassive : PassiveAbility {

    GameObject _field;
    private int _riseDuration = 2;

    public RiseFromAshesPassive () {
    }

    public override void OnDeath (BattleUnitController unit) {
        base.OnDeath(unit);

        _field = unit.GetField();
    }

    /// <summary>
    /// Prefers the unit's own field; otherwise it keeps the last unoccupied neighbour the callback
    /// sees, or null when every one is taken.
    /// </summary>
    HexagonController FindNonOccupiedField () {
        HexagonController myHex = _field.GetComponent<HexagonController>();
        if (myHex._occupiedBy == null) {
            return myHex;
        }

        HexagonController neighbourHexagon = null;
        MapController map = myHex.GetMap();
        map.ForHexesAround<HexagonController>(myHex, 1, delegate (HexagonController hex) {
            if (!hex._occupiedBy) {
                neighbourHexagon = hex;
            }

            return false;
        });

        return neighbourHexagon;
    }

    public override void OnNewRound (BattleUnitController unit) {
        base.OnNewRound(unit);

        if (!unit.IsDead()) {
            return;
        }

        _riseDuration--;
        // Starting at 2, the first round after death leaves 1 and returns; the second reaches 0
        // and proceeds.
        if (_riseDuration > 0) {
            return;
        }

        HexagonController hexController = FindNonOccupiedField();
        // With no free field the unit stays dead, and since the counter stays at or below zero,
        // the rise is tried again each round.
        if (hexController == null) {
            return;
        }

        unit.SetField(hexController.gameObject, false);
        unit.transform.localPosition = hexController.transform.position;

        RessurectAbility.Ressurect(unit, 0.25f * unit._stats.GetLastBattleCount());

        unit.AddPassive(PassiveAbility.Create("No Corpse", unit.GetUnitStats()));

        unit.RemovePassive(this);
    }

}
