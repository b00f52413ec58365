/*
 * Runs a melee attack: it picks a target and path, moves next to the target and then strikes, with
 * counter-attacks and first strike. Attack and AfterAttack call each other through ui.SetAction
 * callbacks. Each strike by the attacker lowers numTimes, and each counter costs the defender
 * points through ExhaustByDefense. DoAction either strikes at once, or moves along the chosen path
 * minus its last hex and then strikes on arrival.
 */
using UnityEngine;
using UnityEngine.Assertions;
using System.Xml;

public class MeeleAttackAbility : AttackAbility {
	private MeeleAttackEffect _effect;
	private string _movementEffectName = string.Empty;
	private bool _canBeCountered = true;

	public MeeleAttackAbility() {
	}

	MeeleAttackEffect LoadAttackEffect(XmlNode node) {
		return new MeeleAttackEffect() {
			_name = node.InnerText,
			_bodyPart = XmlHelper.GetAttr(node, "bodyPart", string.Empty)
		};
	}

	protected override void LoadAttribute(XmlNode node) {
		switch (node.Name) {
			case "effect":
				_effect = LoadAttackEffect(node);
				break;
			case "movementEffect":
				_movementEffectName = node.InnerText;
				break;
			case "canBeCountered":
				_canBeCountered = XmlHelper.GetBool(node, _canBeCountered);
				break;
			default:
				base.LoadAttribute(node);
				break;
		}
	}

	/// <summary>
	/// Friendly targets give CanDeselect, and hexes that block passage give Failed. An occupied hex
	/// gets a MEELE path, while an empty one gets a plain MOVE path.
	/// </summary>
	public override AbilityReturn SelectTarget(GameObject selection, GameUIController ui) {
		TargetController tg = Ability.GetOccupyingObject<TargetController>(selection);
		HexagonController targetHex = Ability.GetHex(selection);

		var unit = ui.SelectedUnit();
		if (tg && tg.GetOwner() == unit.GetOwner()) {
			return AbilityReturn.CanDeselect;
		}

		if (targetHex && !targetHex.CanPassThrough(null, true)) {
			return AbilityReturn.Failed;
		}

		if (tg != null) {
			unit.SelectedPath = ui._playground.FindPath(unit, selection, Path.PathType.MEELE, false);
		} else {
			unit.SelectedPath = ui._playground.FindPath(unit, selection, Path.PathType.MOVE, false);
		}

		return unit.SelectedPath != null ? AbilityReturn.CanSelect : AbilityReturn.CanDeselect;
	}

	public override IAction CreateAttackAction(BattleUnitController attacker, BattleUnitController target, Path origPath) {
		int damage = GetAttackDamage(attacker._stats, target._stats, origPath);
		return new MeeleAttackAction(attacker, target, damage, _damageType, _animationName, _effect);
	}


	/// <summary>
	/// The counter uses the target's melee ability, or its main attack if it has none. With first
	/// strike, a counter is skipped once numTimes has reached 0, so after the attacker's final
	/// strike the target does not get a second counter.
	/// </summary>
	void AfterAttack(GameUIController ui, BattleUnitController attacker, BattleUnitController target, int numTimes) {
		AttackAbility ability = target._stats.GetMeeleAttackAbility();
		if (ability == null) {
			ability = target._stats.MainAttackAbility;
		}

		bool targetCanAttack = !target.IsDead() && ability != null && target.CanAttack() && CanBeCountered(attacker._stats, target._stats, null);
		bool targetWillAttackFirst = target.GetUnitStats().HasPassive<FirstStrike>() && !attacker.GetUnitStats().HasPassive<FirstStrike>();

		if (targetCanAttack && (!targetWillAttackFirst || numTimes > 0)) {
			target.ExhaustByDefense();
			IAction action = ability.CreateAttackAction(target, attacker, null);
			ui.SetAction(action, (ActionState state) => Attack(ui, attacker, target, numTimes));
		}
		else {
			Attack(ui, attacker, target, numTimes);
		}
	}

	virtual protected bool CanBeCountered(UnitStats attacker, UnitStats tg, Path path) {
		return _canBeCountered;
	}

	/// <summary>
	/// Trace with first strike on the target only and numTimes 1. The attacker can act, so the
	/// target counters first through AfterAttack. Its callback calls Attack again, where
	/// ExhaustByAttack has already set the attacker's AP to 0, so first strike does not trigger
	/// again and the attacker strikes. AfterAttack(0) then skips the counter, and Attack(0) ends
	/// the chain.
	/// </summary>
	virtual protected void Attack(GameUIController ui, BattleUnitController attacker, BattleUnitController target, int numTimes, Path origPath = null) {
		if (target == null || numTimes == 0 || target.IsDead() || attacker.IsDead()) {
			return;
		}

		bool attackerCanAttack = attacker.CanAttack();
		attacker.ExhaustByAttack();

		bool canBeCountered = CanBeCountered(attacker.GetUnitStats(), target.GetUnitStats(), origPath);

		bool willBeCountered = attackerCanAttack && canBeCountered;
		bool targetDoFirstAttack = willBeCountered && target.GetUnitStats().HasPassive<FirstStrike>() && !attacker.GetUnitStats().HasPassive<FirstStrike>();
		if (targetDoFirstAttack) {
			TitleManager.CreateMessage(target._stats.Title + " used first strike.", target.GetOwner(), null);
			AfterAttack(ui, attacker, target, numTimes);
		}
		else {
			IAction action = CreateAttackAction(attacker, target, origPath);
			ui.SetAction(action, (ActionState state) => {
				if (canBeCountered) {
					AfterAttack(ui, attacker, target, numTimes - 1);
				}
				else {
					Attack(ui, attacker, target, numTimes - 1);
				}
			});
		}
	}

	virtual protected string MovementEffect(BattleUnitController unit, Path path) {
		return _movementEffectName;
	}

	/// <summary>
	/// When the unit cannot attack from where it stands, it walks the selected path with the last
	/// hex removed, which is the target's hex. It then checks CanAttack again on arrival and passes
	/// the full original path to Attack.
	/// </summary>
	public override AbilityReturn DoAction(GameObject selection, GameUIController ui) {
		var unit = ui.SelectedUnit().GetComponent<BattleUnitController>();
		var target = Ability.GetOccupyingObject<BattleUnitController>(selection);
		var targetHex = Ability.GetHex(selection);
        if (CanAttack(unit, target, targetHex)) {
			Attack(ui, unit, target, CalcNumAttacks(unit, 0), unit.SelectedPath);
		}
		else if (unit.SelectedPath != null) {
			if (!unit.CanMove()) {
				return AbilityReturn.Failed;
			}
			MoveAction moveAction = new MoveAction(unit, unit.SelectedPath, MovementEffect(unit, unit.SelectedPath));
			if (!moveAction.CanMove()) {
				return AbilityReturn.Failed;
			}
			GameUIController.ActionHandler handler = null;
			if (target && unit.SelectedPath.GetLength() > 0) {
				Path origPath = new Path(unit.SelectedPath);
				unit.SelectedPath.RemoveLast();
				handler = (ActionState state) => {
					if (CanAttack(unit, target, targetHex)) {
						Attack(ui, unit, target, CalcNumAttacks(unit, 0), origPath);
					}
				};
			}
			ui.SetAction(moveAction, handler);
		}
		return (target != null) ? AbilityReturn.CanDeselect : AbilityReturn.CanSelect;
	}
};
