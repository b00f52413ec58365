/*
 * Runs one unit on the battle field on top of its UnitStats: it tracks movement points and
 * fractional action points, plays animations and effects, and forwards lifecycle events to the
 * unit's passives. Moving uses up action points bit by bit through CalcActionPointsLeft, while
 * attacking and defending take them in steps. Turn, round and battle hooks pass a copy of the
 * passive list, so a passive can add or remove passives while the hook is running. Damage and
 * healing push a floating number through a coroutine, spaced out by _lastDamageTime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using AI;

public class BattleUnitController : MovingUnitController {
	public UnitStats _stats;
	/// <summary>
	/// Kept as a float so that movement can take part of a point; callers see it rounded up by
	/// GetActionPoints.
	/// </summary>
	private float _actionPoints = 2.0f;
	private int _movementPoints;
	private BattleUnitCursor _cursor = null;
	private GameUIController.EventHandler _onAttackCallback = null;
	private float _lastDamageTime = 0;
	private Dictionary<string, FX.Enchantment> _enchantments = new Dictionary<string, FX.Enchantment>();

	private AudioSource _walkSound;

	public UnitStats GetUnitStats() {
		return _stats;
	}
	public void SetUnitStats(UnitStats stats) {
		_stats = stats;
	}

	public override int Defense() {
		return _stats.Defense();
	}

	public override int Moves {
		get {
			return _movementPoints;
		}
	}

	public override int GetMaxMoves() {
		return _stats.GetMaxMoves();
	}

	public override int GetLives() {
		return _stats.GetLives();
	}

	public override int GetMaxLives() {
		return _stats.GetMaxLives();
	}

	public int GetMaxActionPoints() {
		return _stats.GetMaxActionPoints();
	}

	/// <summary>
	/// Gives the action points that would be left after moving additionalMovement more steps; it
	/// does not change state. When 1 or fewer remain, the value comes back unchanged. Otherwise
	/// each step costs maxAP / moves, where an even maximum move count is raised by one, and the
	/// result never drops below 1. Example: maxAP 2 and maxMoves 4 give moves 5. Moving 2 leaves 2
	/// - 4/5 = 1.2, which rounds up to 2. Moving 3 gives 0.8, which is clamped to 1.
	/// </summary>
	private float CalcActionPointsLeft(int additionalMovement = 0) {
		float actionPoints = _actionPoints;
		if (actionPoints > 1 ) {
			int moves = GetMaxMoves();
			if (moves % 2 == 0) {
				++moves;
			}
			if (moves > 0) {
				actionPoints -= GetMaxActionPoints() * additionalMovement / (float)moves;
			}
			if (actionPoints < 1) {
				actionPoints = 1;
			}
		}
		return actionPoints;
	}

	public int GetActionPoints(int additionalMovement = 0) {
		return (int)Mathf.Ceil(CalcActionPointsLeft(additionalMovement));
	}

	public bool CanAttack() {
		return _actionPoints > 0;
	}

	public bool CanMove() {
		// A unit not on a hex needs 0, so it can always move; otherwise the cost of the current
		// hex under its stats must still fit.
		return _movementPoints >= (_hex != null ? _hex.MoveCost(_stats) : 0);
	}

	public override bool Exhaust(int movePoints) {
		_movementPoints -= movePoints;
		// Moves are taken off first, then the action points are worked out from the points held
		// before this call plus the movePoints just spent.
		_actionPoints = CalcActionPointsLeft(movePoints);
		return base.Exhaust(movePoints);
	}

	public void ExhaustByAttack() {
		_actionPoints = 0;
		_movementPoints = 0;
	}

	public void ExhaustByDefense() {
		_actionPoints -= 1;
		// A counter-attack costs one action point plus one action point's share of the moves.
		// Example: 4 max moves and 2 max AP take 2 moves off.
		_movementPoints -=  Mathf.FloorToInt(GetMaxMoves() / (float)GetMaxActionPoints());
	}

	public void SetMoves(int value) {
		_movementPoints = value;
	}

	public void SetActionPoints(int value) {
		_actionPoints = value;
	}

	public override int CalcRealDamage(int damage, DamageType type) {
		return _stats.CalcRealDamage(damage, type);
	}

	public override bool HasPassive<T>() {
		return _stats.HasPassive<T>();
	}

	public bool IsActive() {
		return CanMove() && CanAttack();
	}

	public override UnitStats.Movement GetMovementType()
	{
		return _stats.GetMovementType ();
	}

    /// <summary>
    /// The answer depends on the unit passing through, not on this one: only a battle unit with
    /// PassWallAbility or flying movement may pass.
    /// </summary>
    public override bool CanPassThrough(MovingUnitController unit) {
        var battleUnit = unit.GetComponent<BattleUnitController>();
        return battleUnit != null && battleUnit.HasPassWallOrFlying();
    }

    public bool HasPassWallOrFlying() {
        return _stats.HasPassive<PassWallAbility>() || GetMovementType() == UnitStats.Movement.FLYING;
    }

	public GameObject GetModel() {
		return _model;
	}

    // do not use(slow)
    public UnitAdapter GetAdapter() {
        return _model.GetComponent<UnitAdapter>();
    }

	
	void Start() {
	}

	public void OnAttackCallback() {
		if (_onAttackCallback != null) {
			_onAttackCallback();
		}
	}

	/// <summary>
	/// Only effects of kind "enchantment" are kept, stored under the event name so that RemoveFx
	/// can find them again.
	/// </summary>
	void CreateFx(string eventName) {
		Tuple<string, string> value = _stats.GetEffect(eventName);
		if (value == null) {
			return;
		}
		if (value.First == "enchantment") {
			_enchantments[eventName] = FX.Enchantment.Create(this, value.Second);
		}
	}

	void RemoveFx(string eventName) {
		if (!_enchantments.ContainsKey(eventName)) {
			return;
		}
		_enchantments[eventName].Destroy();
		_enchantments.Remove(eventName);
	}

	/// <summary>
	/// The callback is stored and only run when the animation calls OnAttackCallback, so damage
	/// waits for the hit frame of the animation.
	/// </summary>
	public void PlayAttack(string animationName, GameUIController.EventHandler onAttackCallback = null) {
		_onAttackCallback = onAttackCallback;
		_animator.SetTrigger(animationName);
	}

	public void PlayAttack(GameUIController.EventHandler onAttackCallback = null) {
		PlayAttack("Attack", onAttackCallback);
	}

	public void PlayAbility(GameUIController.EventHandler onAttackCallback = null) {
		PlayAttack("Ability1", onAttackCallback);
	}

	override public void PlayBlock() {
		TitleManager.CreateMessage(_stats.Title + " block attack.", GetOwner(), null);
		_animator.SetTrigger("Blocked");
	}

	override public void PlayHitted() {
		_animator.SetTrigger("Hitted");
	}

	override public void PlayDeath() {
		// Switching the collider off comes before the death animation; PlayRessurect switches it
		// back on and removes the "onDeath" effect made here.
		GetCollider().enabled = false;
		_animator.SetTrigger("Die");
		CreateFx("onDeath");

		if (_cursor)
		{
			_cursor.Hide();
		}
	}

	virtual public void PlayRessurect() {
		GetCollider().enabled = true;
		_animator.SetBool("Die", false);
		_animator.SetTrigger("Ressurect");
		RemoveFx("onDeath");

		if (_cursor)
		{
			_cursor.Show();
		}
	}

	public void SetCursorColor(Color color) {
		if (_cursor) {
			_cursor.SetColor(color, false);
		}
	}

	virtual public bool ExcludeFromWinCheck() {
		return false;
	}

	public override Ability MainAttackAbility {
        get {
            return _stats.MainAttackAbility;
        }
		
	}
	override protected bool NeedFlag() {
		return false;
	}

	/// <summary>
	/// Spaces floating numbers at least 0.25 s apart. Example: with _lastDamageTime 10.1 and
	/// Time.time 10, the delay is 10.35; this one waits 0.35 s, and the next one is scheduled from
	/// 10.35.
	/// </summary>
	private void CreateDamageEffect(int value, int lives = 0) {
		float delay = Mathf.Max(Time.time, _lastDamageTime + 0.25f);
		StartCoroutine(CreateDamageEffect(value, lives, delay - Time.time));
		_lastDamageTime = delay;

	}

	IEnumerator CreateDamageEffect(int value, int lives, float delay) {
		if (delay > 0) {
			yield return new WaitForSeconds(delay);
		}
		var color = value < 0 ? Config.Colors.Red : Config.Colors.Green;
		FX.DamageEffectController.Create(this, value, lives, color);
	}

	public void Heal(int value) {
		// The heal goes through the magic damage formula, so whatever the stats do to magic damage
		// also scales the heal.
		value = CalcRealDamage(value, DamageType.Magic);
		_stats.Heal(value);
		CreateDamageEffect(value);
	}

	override public void OnStartMoving() {
		base.OnStartMoving();
		foreach (var passive in _stats.Passives) {
			passive.OnStartMoving();
		}
	}

	override public void OnEndMoving() {
		base.OnEndMoving();
		foreach (var passive in _stats.Passives) {
			passive.OnEndMoving();
		}
	}

	public PassiveAbility AddPassive(PassiveAbility pAbi) {
		var res =_stats.PassiveAdd (pAbi);
		if (res != null) {
			res.OnCreate(this);
		}
		return res;
	}

	/// <summary>
	/// Records the maximum moves and AP before removal, then moves the current points by the
	/// change. Example: a passive that gave +1 max move goes, so maxMoves falls from 5 to 4 and a
	/// point of movement is taken away.
	/// </summary>
	public void RemovePassive(PassiveAbility pAbi) {
		int maxMoves = GetMaxMoves();
		int maxAP = GetMaxActionPoints();
		_stats.PassiveRemove (pAbi);
		pAbi.OnDestroy(this);
		if (maxMoves != GetMaxMoves ()) {
			_movementPoints += GetMaxMoves() - maxMoves;
		}
		if (maxAP != GetMaxActionPoints ()) {
			_actionPoints += GetMaxActionPoints() - maxAP;
		}
	}

	public void RemovePassiveWithSource(IPassiveSource source) {
		// Runs backwards because RemovePassive takes entries out of this same list.
		for (int i = _stats.Passives.Count - 1; i >= 0; --i) {
			var passive = _stats.Passives[i];
			if (passive._source == source) {
				RemovePassive(passive);
			}
		}
	}

    public List<PassiveAbility> GetPassives() {
        return _stats.Passives;
    }

	public void RemoveBattlePassives() {
		for (int i = _stats.Passives.Count - 1; i >= 0; --i) {
			var passive = _stats.Passives[i];
			if (passive.IsBattlePassive()) {
				RemovePassive (passive);
			}
		}
	}

	public void OnDeath() {
		foreach (var passive in _stats.Passives) {
			passive.OnDeath(this);
		}

		BattleHexagonController hex = Hex.GetComponent<BattleHexagonController>();
		hex.OccupiedBy = null;
		// Read before RemoveBattlePassives strips passives, then decides between leaving a corpse
		// on the hex and destroying the object after 2 seconds.
		bool hasCorpse = !_stats.HasPassive<NoCorpseAbility>();
		RemoveBattlePassives();
		PlayDeath();
		if (hasCorpse) {
			hex.AddCorpse(this);
		}
		else {
			Destroy(this.gameObject, 2);
		}
	}

	public override bool Damage(int damage) {
		// A unit that is already dead reports true and shows no new effect.
		if (IsDead()) {
			return true;
		}
		int prevAmount = _stats._count;
		_stats.Damage(damage);
		if (IsDead()) {
			OnDeath();
		}
		else {
			PlayHitted();
		}
		// The lives lost come from the drop in _stats._count, so the number shows both the damage
		// and the lives lost.
		CreateDamageEffect(-damage, prevAmount - _stats._count);
		return base.Damage(damage);
	}

	public void Refresh() {
		_movementPoints = GetMaxMoves();
		_actionPoints = GetMaxActionPoints();
	}

	public virtual void OnBattleStart() {
		// Passives run from a copy, so a passive that changes the list does not break the loop.
		List<PassiveAbility> passives = new List<PassiveAbility>(_stats.Passives);
        foreach (var passive in passives)
        {
			passive.OnBattleStart(this);
		}
	}

	public virtual void OnNewRound() {
		List<PassiveAbility> passives = new List<PassiveAbility>(_stats.Passives);
        foreach (var passive in passives)
        {
			passive.OnNewRound(this);
		}
	}

	public virtual void OnNewTurn() {
		// Points held over are cut to the current maximum, which may have dropped.
		_movementPoints = Mathf.Min(_movementPoints, GetMaxMoves());

		if (_cursor) {
			_cursor.NewTurn();
		}

		List<PassiveAbility> passives = new List<PassiveAbility>(_stats.Passives);
        foreach (var passive in passives)
        {
			passive.OnNewTurn(this);
		}
	}

	public virtual void EndTurn() {
		Refresh();
		Cancel();
		if (_cursor) {
			_cursor.EndTurn();
		}
		// Runs backwards so that a passive can remove itself during OnEndTurn.
		for (int i = _stats.Passives.Count - 1; i >= 0; --i) {
			_stats.Passives[i].OnEndTurn(this);
		}
	}

	/// <summary>
	/// Returns null when stats or player is null. Points are refilled before passives get OnCreate,
	/// and OnCreate runs over a copy of the list.
	/// </summary>
	static public BattleUnitController CreateNew(UnitStats stats, HexagonController hex, PlayerController player) {
		if (stats == null || player == null) {
			return null;
		}

		BattleUnitController res = UnityHelper.CreateObject<BattleUnitController>(player._battleUnits, stats.Name);
		res._stats = stats;
		res.SetModel(stats.UnitFaction, stats.Name);
		res.SetField(hex.gameObject, false);
		res.SetOwner(player);
		res.Refresh();
		var passives = res._stats.Passives.ToList();
		foreach (var passive in passives) {
			passive.OnCreate(res);
		}

		// The cursor colour shows the side: green for a human owner, red for any other player.
		Color color = player.IsHuman() ? Config.Colors.Green : Config.Colors.Red;
		res._cursor = BattleUnitCursor.Create(res, color);

		return res;
	}
}
