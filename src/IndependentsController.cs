/*
 * Drives a computer-controlled player in battle; on the world map it does nothing. BattleThink is
 * polled repeatedly: it waits one second after NewBattleTurn, may cast one damage spell, then lets
 * the first of its units that finds something to do act, and returns false each time so it is
 * called again. A unit first looks for the best enemy to attack, ranking candidates by turns
 * needed, then remaining lives and path length, and a ranged unit with nothing to hit heads for a
 * free tower. While the gates stand and a ranged unit lives, melee targets outside the castle area
 * are ignored.
 */
using UnityEngine;
using UnityEngine.UI;

using SkyEngine;
using SkyEngine.Battle;


using System;
using System.Collections.Generic;

using Random = UnityEngine.Random;

public class IndependentsController : PlayerController {
	class TargetWithPath {
		public TargetController target;
		public Path path;
		public int turns;
		public TargetWithPath() {
			target = null;
			path = null;
		}
		public TargetWithPath(TargetController target, Path path, int turns) {
			this.target = target;
			this.path = path;
			this.turns = turns;
		}

		/// <summary>
		/// Fewer turns always wins. With equal turns, lower lives and shorter paths win, each path
		/// step weighing twice a life. Example: this target has 10 lives and a 4-step path, the
		/// other 6 lives and a 5-step path; 4 + 2 × (−1) = 2, not below zero, so this one is not
		/// better.
		/// </summary>
		public bool IsBetter(TargetWithPath other) {
			if (other.turns == turns) {
				var lifeDiff = target.GetLives() - other.target.GetLives();
				var pathDiff = path._path.Count - other.path._path.Count;
				return lifeDiff + 2 * pathDiff < 0;
			} else {
				return turns < other.turns;
			}
		}
	}

	/// <summary>
	/// Set by NewBattleTurn; BattleThink measures its one-second delay and 60-second cap from it.
	/// </summary>
	float _turnStartTime;

	public void Awake() {
		_colorIndex = -1;
		if (_flagTexture == null) {
			CreateFlagTexture();
		}
	}

	bool IsInsideCastle(GameUIController ui, TargetController unit) {
		// The castle area is everything within a fly distance of 8 from the hex at (7,19); with no
		// hex there nothing counts as inside.
		var castle = ui._playground.GetHex(7, 19);
		return castle != null && MapController.FlyDistance(castle, unit.Hex) <= 8;
	}

	/// <summary>
	/// Tries the target's own field and then every proxy field, keeping the shortest path found;
	/// null only if none is reachable.
	/// </summary>
	Path FindPath(GameUIController ui, TargetController tgt, BattleUnitController unit, Path.PathType type) {
		var ret = ui._playground.FindPath(unit, tgt.GetField(), type);

		var proxies = tgt.GetProxies();
		if (proxies != null) {
			foreach (var proxy in proxies)
			{
				var path = ui._playground.FindPath(unit, proxy.GetField(), type);
				if (path != null && (ret == null || path.GetLength() < ret.GetLength())) {
					ret = path;
				}
			}
		}

		return ret;
	}

	TargetWithPath FindTargetPath(GameUIController ui, TargetController tgt, BattleUnitController unit,
                              AttackAbility attack, bool defendingCastle) {
		if (tgt == null || tgt.IsDead()) {
			return null;
		}
		// A target already in range gets a RANGED path, otherwise a MOVE path.
		var type = attack.IsInRange(unit, tgt) ? Path.PathType.RANGED : Path.PathType.MOVE;
		if (defendingCastle && type != Path.PathType.RANGED && !IsInsideCastle(ui, tgt)) {
			return null;
		}

		var path = FindPath(ui, tgt, unit, type);
		if (path == null) {
			return null;
		}
		// A unit that cannot move only accepts a move path of at most two entries.
		if (!unit.CanMove() && type != Path.PathType.RANGED && path._path.Count > 2) {
			return null;
		}

		return new TargetWithPath(tgt, path, path.CalcNumTurns(unit));
	}

	TargetWithPath FindBestTarget(GameUIController ui, GameObject parentNode, BattleUnitController unit,
                              AttackAbility attack, bool defendingCastle) {
		// Children without a TargetController yield null from FindTargetPath and are skipped; with
		// no valid target the result is null.
		if (unit == null || parentNode == null || unit.GetField() == null) {
			return null;
		}

		TargetWithPath currentPath = null;
		foreach (Transform child in parentNode.transform) {
			var target = child.gameObject.GetComponent<TargetController>();
			var other = FindTargetPath(ui, target, unit, attack, defendingCastle);
			if (other == null) {
				continue;
			}
			if (currentPath == null || other.IsBetter(currentPath)) {
				currentPath = other;
			}
		}
		return currentPath;
	}

	bool AttackEnemy(GameUIController ui, BattleUnitController unit, TargetWithPath tgtPath) {
		ui.SelectUnit(unit.gameObject);
		unit.SelectedPath = tgtPath.path;

		// The attack is aimed at the last entry of the chosen path.
		return unit.MainAttackAbility.DoAction(tgtPath.path.Last(), ui) != AbilityReturn.Failed;
	}

	bool FindAndAttackEnemy(GameUIController ui, BattleUnitController unit, PlayerController enemy, bool defendingCastle) {
		// A direct cast, so a main ability that is not an AttackAbility throws here rather than
		// returning false.
		var attack = (AttackAbility) unit.MainAttackAbility;
		if (attack == null) {
			return false;
		}

		var attackRange = attack.GetRange(unit);

		var targetPath = FindBestTarget(ui, enemy._battleUnits.gameObject, unit, attack, defendingCastle);
		if (targetPath == null) {
			return false;
		}

		// The target is out of reach when the path is longer than range plus one.
		var isLarge = targetPath.path.GetLength() > attackRange + 1;
		if (isLarge && !unit.CanMove()) {
			return false;
		}

		// Ranged attackers only need to come within range of the target.
		if (attack.IsRanged() && isLarge) {
			// Example: range 3 and a path of 6 entries drop the last 3, so the unit moves only
			// part of the way.
			for (int i = 0; i < attackRange; i++) {
				targetPath.path.RemoveLast();
			}
		}

		return AttackEnemy(ui, unit, targetPath);
	}

	bool IsInTower(BattleUnitController unit) {
		return unit.Hex.BasedBy != null && unit.Hex.BasedBy.GetComponent<TowerController>() != null;
	}

	Path GetPathToTurret(GameUIController ui, BattleUnitController unit) {
		// The first free tower in _fortification order with a reachable hex wins, not the nearest.
		foreach (Transform child in _fortification) {
			var tower = child.gameObject.GetComponent<TowerController>();
			if (tower == null || tower.Hex.OccupiedBy != null) {
				continue;
			}

			var path = ui._playground.FindPath(unit, tower.Hex.gameObject, Path.PathType.MOVE);
			if (path != null) {
				return path;
			}
		}

		return null;
	}

	bool UnitBattleThink(GameUIController ui, BattleUnitController unit, PlayerController enemy, bool defendingCastle) {
		if (FindAndAttackEnemy(ui, unit, enemy, defendingCastle)) {
			return true;
		}

		var attack = (AttackAbility) unit.MainAttackAbility;
		// Only ranged units that can move and are not already on a tower look for one.
		if (attack != null && attack.IsRanged() && !IsInTower(unit) && unit.CanMove()) {
			var path = GetPathToTurret(ui, unit);
			if (path != null) {
				ui.SetAction(new MoveAction(unit, path, string.Empty));
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// True while any gate among this player's battle units is still alive.
	/// </summary>
	bool AreWallsIntact() {
		foreach (Transform child in _battleUnits) {
			var gate = child.gameObject.GetComponent<GateController>();
			if (gate != null && !gate.IsDead()) {
				return true;
			}
		}
		return false;
	}

	bool HaveRangedUnits() {
		foreach (Transform child in _battleUnits) {
			var battleUnit = child.gameObject.GetComponent<BattleUnitController>();
			var rangedAttack = battleUnit != null ? battleUnit.MainAttackAbility as RangedAttackAbility : null;
			if (rangedAttack != null && !battleUnit.IsDead()) {
				return true;
			}
		}
		return false;
	}

	public bool BattleCastSpells(BattleUIController ui, Transform enemyUnits) {
		DamageSpellAbility damageSpell = null;
		// Keeps the last affordable damage spell in GetSpells order.
		foreach (var child in GetSpells()) {
			var spell = child as DamageSpellAbility;
			if (spell == null || !CanCastSpell(spell.ManaCost)) {
				continue;
			}
			damageSpell = spell;
		}

		TargetController bestTarget = null;
		foreach (Transform child in enemyUnits) {
			var target = child.gameObject.GetComponent<TargetController>();
			if (target == null || target.IsDead()) {
				continue;
			}
			// Picks the living enemy with the fewest lives; on a tie the first one found stays.
			if (bestTarget == null || bestTarget.GetLives() > target.GetLives()) {
				bestTarget = target;
			}
		}

		if (damageSpell != null && bestTarget != null) {
			ui.SelectUnit(null);

			damageSpell.DoAction(bestTarget.gameObject, ui);
			return true;
		}

		return false;
	}

	public override void NewBattleTurn() {
		base.NewBattleTurn();
		_turnStartTime = Time.time;
	}

	public override bool BattleThink(BattleUIController ui, List<PlayerController> combatants) {
		// Waits at least one second after the turn starts before acting.
		if (_turnStartTime + 1 > Time.time) {
			return false;
		}
		// After 60 seconds the turn is given up regardless of what remains.
		if (_turnStartTime + 60 < Time.time) {
			return true;
		}

		if (!base.BattleThink(ui, combatants)) {
			return false;
		}

		// Assumes two combatants and takes whichever one is not this player.
		var enemy = this == combatants[0] ? combatants[1] : combatants[0];

		// Neutral players never cast; a successful cast uses this call, and units act on later
		// calls.
		if (Type() != PlayerType.NEUTRAL && !CastedThisTurn()
			&& ui.CanCast(this) && BattleCastSpells(ui, enemy._battleUnits)) {
			return false;
		}

		var defendingCastle = AreWallsIntact() && HaveRangedUnits();
		foreach (Transform child in _battleUnits) {
			var unit = child.gameObject.GetComponent<BattleUnitController>();
			if (!unit.CanAttack() || unit.IsDead()) {
				continue;
			}
			if (UnitBattleThink(ui, unit, enemy, defendingCastle)) {
				return false;
			}
		}
		// Reached only when no unit acted; true once the first second has passed.
		return _turnStartTime + 1 < Time.time;
	}

	public override bool WorldThink(WorldUIController ui, WorldMapController map) {
		return true;
	}
}
