/*
 * Runs a ranged attack that fires a projectile within _range, by default 5 hexes with an "arrow".
 * The target is never counter-attacked. When no unit is targeted, a plain move is made. Strikes
 * repeat through SetAction callbacks until numTimes reaches 0 or the target has no lives left.
 */
using UnityEngine;
using UnityEngine.Assertions;
using System.Xml;

public class RangedAttackAbility : AttackAbility {
	private string _projectileName = "arrow";

	public RangedAttackAbility() {
		_range = 5;
		_damageType = DamageType.Ranged;
	}

	protected override void LoadAttribute(XmlNode node) {
		switch (node.Name) {
			case "range":
				_range = XmlHelper.GetInt(node, _range);
				break;
			case "projectile":
				_projectileName = node.InnerText;
				break;
			default:
				base.LoadAttribute(node);
				break;
		}
	}
	
	public override AbilityReturn SelectTarget(GameObject selectedField, GameUIController ui) {
		TargetController tg = Ability.GetOccupyingObject<TargetController>(selectedField);
		HexagonController targetHex = Ability.GetHex(selectedField);
		if (tg && tg.GetOwner() == ui.SelectedUnit().GetOwner()) {
			return AbilityReturn.CanDeselect;
		}

		if (targetHex && !targetHex.CanPassThrough(ui.SelectedUnit(), true)) {
			return AbilityReturn.Failed;
		}

		if (tg) {
			if (IsInRange(ui.SelectedUnit(), tg)) {
				ui.SelectedUnit().SelectedPath = ui._playground.FindPath(ui.SelectedUnit(), selectedField, Path.PathType.RANGED, false);
			}
			else {
				return AbilityReturn.Failed;
			}
		}
		else {
			ui.SelectedUnit().SelectedPath = ui._playground.FindPath(ui.SelectedUnit(), selectedField, Path.PathType.MOVE, false);
		}
		// Unlike melee, failing to find a path gives Null rather than CanDeselect.
		return ui.SelectedUnit().SelectedPath != null ? AbilityReturn.CanSelect : AbilityReturn.Null;
	}

	/// <summary>
	/// Damage always comes from the attacker's ranged attack stat, whatever the target and even on
	/// a counter.
	/// </summary>
	public override int GetAttack(UnitStats attacker, UnitStats target, bool isCounter) {
		return attacker.RangedAttack();
	}

	public override IAction CreateAttackAction(BattleUnitController attacker, BattleUnitController target, Path origPath) {
		int damage = GetAttackDamage(attacker._stats, target._stats, origPath);
		return new RangedAttackAction(attacker, target, damage, _damageType, _projectileName);
	}

	virtual protected void Attack(GameUIController ui, BattleUnitController attacker, BattleUnitController tg, Path path, int numTimes) {
		if (tg == null || numTimes == 0 || tg.GetLives() <= 0) {
			return;
		}

		attacker.ExhaustByAttack();
		IAction action = CreateAttackAction(attacker, tg, path);
		ui.SetAction(action, (ActionState state) => Attack(ui, attacker, tg, path, numTimes - 1));
	}

	public override AbilityReturn DoAction(GameObject selection, GameUIController ui) {
		BattleUnitController unit = (ui.SelectedUnit() != null) ? ui.SelectedUnit().GetComponent<BattleUnitController>() : null;
		if (unit == null || unit.SelectedPath == null) {
			return AbilityReturn.Failed;
		}

		var target = Ability.GetOccupyingObject<BattleUnitController>(selection);
		Path path = unit.SelectedPath;
		// A target is shot only when the stored path is of type RANGED, as made by SelectTarget.
		// If the unit has no action points, nothing happens, but CanDeselect is still returned.
		if (target && path._type == Path.PathType.RANGED) {
			if (unit.CanAttack()) {
				Attack(ui, unit, target, path, CalcNumAttacks(unit, 0));
			}
		}
		else {
			if (!unit.CanMove()) {
				return AbilityReturn.Failed;
			}
			MoveAction action = new MoveAction(unit, path, string.Empty);
			ui.SetAction(action, null);
		}

		return (target != null) ? AbilityReturn.CanDeselect : AbilityReturn.CanSelect;
	}
};
