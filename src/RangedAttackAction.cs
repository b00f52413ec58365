/*
 * Plays a ranged attack. The attack animation's callback spawns the projectile prefab 0.6 units
 * above the shooter and aims it at the target. Damage goes to EventController only when the
 * projectile hits.
 */
using UnityEngine;

public class RangedAttackAction : UnitAction {
	private TargetController _target = null;

	private string _projectile;
	private int _damage = 0;
	private DamageType _damageType = 0;
	private bool _shotCreated = false;
	private ProjectileController _shot;

	public RangedAttackAction(MovingUnitController unit, TargetController target, int damage, DamageType damageType, string projectileName) {
		_unit = unit;
		_target = target;
		_damage = damage;
		_damageType = damageType;
		_projectile = projectileName;
		_shotCreated = false;
	}

	override public void StartAction() {
		Vector3 dir = Vector3.Normalize(_unit.transform.position - _target.transform.position);
		_unit.TurnToDirection(dir);
		_target.TurnToDirection(-dir);
		BattleUnitController unit = _unit.GetComponent<BattleUnitController>();
		unit.PlayAttack(() => FireProjectile());
	}

	protected void FireProjectile() {
		// The prefab path is built from the projectile name; "arrow" gives
		// "units/projectiles/arrow/arrowPrefab".
		GameObject prefab = UnityHelper.CreatePrefab("units/projectiles/" + _projectile + "/" + _projectile + "Prefab", _unit.transform);
		prefab.transform.localPosition = new Vector3(0, 0.6f, 0);
		_shot = prefab.GetComponent<ProjectileController>();
		_shot.SetTarget(_target.transform);
		_shot.OnHitAction = () => {
			_shot = null;
			EventController.OnDamage(_unit, _target, _damage, _damageType);
		};
		_shotCreated = true;
	}

	override public bool IsFinished() {
		var stateInfo = _unit.Animator.GetCurrentAnimatorStateInfo(0);
		bool attackIsFinished = stateInfo.IsName("Attack") || _unit.Animator.GetBool("Attack");
		// Needs both flags: the shot exists only after the animation callback, and _shot becomes
		// null only on hit. This keeps the action from ending before the projectile is fired.
		bool shotIsFinished = _shotCreated && _shot == null;
		return !attackIsFinished && shotIsFinished;
	}
}
