/*
 * Plays one melee strike. The two units are turned to opposite directions along the line between
 * them, and the attack animation is started. Damage goes to EventController only when the
 * animation's callback fires, and sets _damageDealt. An optional effect is made on the unit and,
 * if it names a body part the model's UnitAdapter can find, it is re-parented there with its
 * transform reset.
 */
using UnityEngine;

public class MeeleAttackAction : UnitAction {
	private TargetController _target = null;
	private MeeleAttackEffect _effect;
	private string _animationName;
	private int _damage = 0;
	private DamageType _damageType = 0;
	private bool _damageDealt = false;

	public MeeleAttackAction(MovingUnitController unit, TargetController target, int damage, DamageType damageType, string animationName, MeeleAttackEffect effect) {
		_unit = unit;
		_target = target;
		_damage = damage;
		_damageType = damageType;
		_damageDealt = false;
		_effect = effect;
		_animationName = animationName;
	}

	override public void StartAction() {
		Vector3 dir = Vector3.Normalize(_unit.transform.position - _target.transform.position);
		_unit.TurnToDirection(dir);
		_target.TurnToDirection(-dir);
		BattleUnitController unit = _unit.GetComponent<BattleUnitController>();
		unit.PlayAttack(_animationName, () => {
			_damageDealt = true;
			EventController.OnDamage(_unit, _target, _damage, _damageType);
		});

		if (_effect != null) {
			GameObject model = unit.GetModel();
			var effect = FX.Effect.Create(_unit, _effect._name, "effect");
			effect.transform.localPosition = new Vector3(0, 0, 0);
			effect.transform.localRotation = unit.GetModel().transform.rotation;
			if (_effect._bodyPart != string.Empty) {
				var adapter = model.GetComponent<UnitAdapter>();
				Transform part = adapter.GetBodyPart(_effect._bodyPart);
				if (part != null) {
					effect.transform.SetParent(part);
					effect.transform.localPosition = Vector3.zero;
					effect.transform.localRotation = Quaternion.identity;
					effect.transform.localScale = Vector3.one;
				}
			}
			effect.Destroy();
		}
	}

	override public bool IsFinished() {
		var stateInfo = _unit.Animator.GetCurrentAnimatorStateInfo(0);
		// The animator's bool for a trigger name stays true until the trigger is used, so a
		// trigger that is set but not yet used also counts as playing.
		bool attackIsFinished = stateInfo.IsName(_animationName) || _unit.Animator.GetBool(_animationName);
		// Finishes only after the damage callback has run and the attack state has ended.
		return (!attackIsFinished && _damageDealt);
	}
}
