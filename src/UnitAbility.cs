/*
 * Unit abilities with a range; Highlight shows the selected unit's path, reachable hexes and
 * ability range.
 */
using UnityEngine;


public class UnitAbility : Ability {

    public UnitAbility () {
    }

    public virtual int GetRange(GameObjectController unit) {
        return 0;
    }

    public override void Highlight (GameUIController ui) {
        MovingUnitController selectedUnit = ui.SelectedUnit();
        if (selectedUnit && !ui.IsActionInProgress()) {
            ui._pathController.ShowPath(selectedUnit, selectedUnit.SelectedPath);
            // The step count is the moves that fit plus one: 6 moves at a hex cost of 2 highlights
            // 4 steps.
            ui._playground.HighlightHexes(selectedUnit.Hex, selectedUnit.Moves / ui._playground.HexMoveCost() + 1);
            ui._playground.HighlightRange(selectedUnit.Hex, GetRange(selectedUnit));
        } else {
            ui.HighlightNothing();
        }
    }
}
