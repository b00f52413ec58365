/*
 * Provides the world-map abilities that move and engage selected armies. In WorldMoveAbility,
 * SelectTarget checks a clicked cell, finds a path and stores it on the selected unit. DoAction
 * then starts a MoveAction along that stored path, after splitting off inactive units so that only
 * the active group moves. MoveOrBattleAbility builds on this: clicking a cell with another army
 * plans an attack path. Acting on it resolves at once when the target is adjacent, with a battle
 * against another owner or a merge with an own army, or else walks to one cell short and does the
 * same once the move finishes.
 */
using System.Linq;
using UnityEngine;
using System.Reflection;

public class WorldMoveAbility : UnitAbility {
  public override SelectionFlag GetSelectionFlag() {
    return SelectionFlag.EmptyField;
  }
  /// <summary>
  /// When the cell's base object is marked _blockedRedirect, the selection is redirected to the
  /// cell that base object stands on.
  /// </summary>
  public WorldHexagonController GetSelectionHex(GameObject selection) {
    WorldHexagonController hex = selection ? selection.GetComponent<WorldHexagonController>() : null;
    if (hex) {
      GameObjectController basedBy = hex.BasedBy;
      if (basedBy && basedBy._blockedRedirect) {
        hex = basedBy.GetField().GetComponent<WorldHexagonController>();
      }
    }
    return hex;
  }

  public bool FindAndAssignPath(GameUIController ui, WorldHexagonController to, Path.PathType pathType) {
    Path path = ui._playground.FindPath(ui.SelectedUnit(), to.gameObject, pathType, true);
    // The path is only replaced on success, so a failed search leaves any earlier path in place.
    if (path != null) {
      ui.SelectedUnit().SelectedPath = path;
    }
    return path != null;
  }
  public override AbilityReturn SelectTarget(GameObject selection, GameUIController ui) {
    WorldHexagonController to = GetSelectionHex(selection);
    if (!to || !to.CanPassThrough(ui.SelectedUnit(), true) || !ui.SelectedUnit()) {
      return AbilityReturn.Failed;
    }
    // A cell occupied by a TargetController is not a move destination.
    if(Ability.GetOccupyingObject<TargetController>(to.gameObject) != null) {
      return AbilityReturn.CanDeselect;
    }
    return FindAndAssignPath(ui, to, Path.PathType.MOVE) ? AbilityReturn.Success : AbilityReturn.Failed;
  }
  public override void Highlight(GameUIController ui) {
    ArmyController army = ui.SelectedUnit().GetComponent<ArmyController>();
    // When no unit is active, any planned path is hidden and cancelled.
    if (army.SomeActive()) {
      base.Highlight(ui);
    }
    else if (army.SelectedPath != null) {
      ui._pathController.HidePath(); 
      army.Cancel();
    }
  }
  public AbilityReturn DoMove(MovingUnitController unit, Path path, GameUIController ui, GameUIController.ActionHandler onFinished = null) {
    if (unit == null || path == null || unit.Moves < 1) {
      return AbilityReturn.Failed;
    }
    ArmyController army = unit.gameObject.GetComponent<ArmyController>();
    if (!army.SomeActive()) {
      return AbilityReturn.Failed;
    }
    MoveAction action = new MoveAction(unit, path, string.Empty);
    if (!action.CanMove()) {
      return AbilityReturn.CanDeselect;
    }
    // Leaving a town deselects it in the world UI.
    if (unit.Hex.BasedBy) { // deselect town if you are moving out from town
      WorldUIController worldUI = ui.GetComponent<WorldUIController>();
      TownController town = unit.Hex.BasedBy.GetComponent<TownController>();
      if (town) {
        worldUI.SelectTown(null, false);
      }
    }
    if (!army.AllActive()) {
      // Inactive units are left behind as a new army, so the selected army moving is the active
      // group.
      army.SplitByActive();
    }
    ui.SetAction(action, onFinished);
    // Success means moves remain after the path, DidIt means the path uses them up. With 5 moves,
    // a cost of 3 gives Success and a cost of 5 gives DidIt.
    bool enough = path.GetMoveCost() < unit.Moves;
    return enough ? AbilityReturn.Success : AbilityReturn.DidIt;
  }
  public override AbilityReturn DoAction(GameObject selection, GameUIController ui) {
    return ui.SelectedUnit() ? DoMove(ui.SelectedUnit(), ui.SelectedUnit().SelectedPath, ui) : AbilityReturn.Failed;
  }
}

public class MoveOrBattleAbility : WorldMoveAbility {
  public override SelectionFlag GetSelectionFlag() {
    return SelectionFlag.AliveOrEmpty;
  }
  public override AbilityReturn SelectTarget(GameObject selection, GameUIController ui) {
    WorldHexagonController to = GetSelectionHex(selection);
    if (!to || !to.CanPassThrough(ui.SelectedUnit(), true) || !ui.SelectedUnit()) {
      return AbilityReturn.Failed;
    }
    ArmyController src = ui.SelectedUnit().GetComponent<ArmyController>();
    ArmyController tgt = Ability.GetOccupyingObject<ArmyController>(to.gameObject);
    if (src && tgt) {
      // Because && binds tighter than ||, this is the same army, or an own army when the selected
      // army has no moves left.
      if (tgt == src || src.Moves == 0 && src.GetOwner() == tgt.GetOwner()) { // same unit/ have passed
        return AbilityReturn.CanDeselect;
      }
      if(tgt && tgt.GetOwner() == ui.SelectedUnit().GetOwner() && !tgt.CanAbsorb(src)) {   // too many units
        PlayerController owner = src.GetOwner();
        owner.AddNews("Armies cannot be joined, there are too many units.", owner, null);
        return AbilityReturn.Failed;
      }
    }
    // An army on the target gets an attack path. When no path is found, this returns DidIt instead
    // of Failed.
    bool exist_path = FindAndAssignPath(ui, to, tgt != null ? Path.PathType.ATTACK : Path.PathType.MOVE);
    return exist_path ? AbilityReturn.Success : AbilityReturn.DidIt;
  }

  /// <summary>
  /// Another owner's army triggers a battle request. An own army absorbs the selected one, and the
  /// selection moves to it. Both cases return CanDeselect; only a missing unit or no moves returns
  /// Failed.
  /// </summary>
  AbilityReturn DoActionTargetInRange(ArmyController tgtArmy, GameUIController ui) {
    MovingUnitController unit = ui.SelectedUnit();
    if (unit == null || unit.Moves < 1) {
      return AbilityReturn.Failed;
    }
    ArmyController myArmy = unit.gameObject.GetComponent<ArmyController>();
    // battle with other player?
    if (tgtArmy && myArmy.GetOwner() != tgtArmy.GetOwner()) {
      WorldUIController worldUI = ui.GetComponent<WorldUIController>();
      worldUI.WantToBattle(myArmy, tgtArmy, myArmy.Hex);
    }
    else if (tgtArmy != null && tgtArmy.AbsorbArmy(myArmy)) {
      myArmy.UpdateModel();
      ui.SelectUnit(tgtArmy.gameObject, false);
    }
    return AbilityReturn.CanDeselect;
  }

  public override AbilityReturn DoAction(GameObject selection, GameUIController ui) {
    WorldHexagonController to = GetSelectionHex(selection);
    MovingUnitController unit = ui.SelectedUnit();
    ArmyController army = unit.gameObject.GetComponent<ArmyController>();
    ArmyController tgtArmy = Ability.GetOccupyingObject<ArmyController>(to.gameObject);

    if (!army.SomeActive()) {
      return AbilityReturn.Failed;
    }
    if (army == tgtArmy) {      // ignore ourself
      return AbilityReturn.Failed;
    }

    // A distance of at most 1 means the target is beside the army. The value -1 stands for no
    // target.
    float flyDistance = tgtArmy ? MapController.FlyDistance(unit.Hex, tgtArmy.Hex) : -1.0f;
    if (tgtArmy != null && flyDistance <= 1.0f) { // hex beside
      return DoActionTargetInRange(tgtArmy, ui);
    }
    if (unit.SelectedPath != null) {
      GameUIController.ActionHandler handler = null;
      if (tgtArmy) { // attack unit: need short the path to distance==1
        // Drops the target's own cell so the army stops beside it. The handler then fights or
        // merges once the move finishes.
        unit.SelectedPath.RemoveLast();
        handler = state => {
          if (state == ActionState.Finished) {
            DoActionTargetInRange(tgtArmy, ui);
          }
        };
      }
      AbilityReturn res = DoMove(unit, unit.SelectedPath, ui, handler);
      // With a target, Success is returned whatever DoMove gave, since the outcome comes later
      // from the handler.
      return tgtArmy ? AbilityReturn.Success : res; // have to wait for battle
    }
    return AbilityReturn.Success;
  }
}
