/*
 * Shows the selected battle unit: life and movement bars, action point icons, ability buttons and
 * enchantment icons. Awake caches the child widgets and must run before SetUnit, which rebuilds
 * the ability and enchantment lists for the new unit. Update then refreshes numbers and bars each
 * frame from the unit, animating bar decreases, and refreshes the ability buttons whenever the
 * unit runs out of or regains action points.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using SkyEngine;
using SkyEngine.Battle;

public class UnitPanelController : PanelController {
	Transform _abilities, _enchantments;
	List<Image> _actions;
	GameObject _cancelButton;

	Material _lifeBar;
	Text  _lives, _livesMax;
	/// <summary>
	/// The life value the bar currently shows; it trails the real value downward.
	/// </summary>
	float _livesLast;

	Material _moveBar;
	Text _movement, _movementMax;
	float _movementLast;
	public Image _image;
	public Text _count;
	bool _hasMana;

	BattleUIController _ui;
	BattleUnitController _unit;

	public override void Awake() {
		base.Awake();

		var lives = transform.Find("bars/lives");
		var lifeImage = lives.Find("bar").GetComponent<Image>();
		_lives = lives.Find("value").GetComponent<Text>();
		_livesMax = lives.Find("max").GetComponent<Text>();

		var movement = transform.Find("bars/movement");
		var movementImage = movement.Find("bar").GetComponent<Image>();
		_movement = movement.Find("value").GetComponent<Text>();
		_movementMax = movement.Find("max").GetComponent<Text>();

		// Each bar gets its own material copy so setting its progress does not change other images
		// using the shared material.
		_lifeBar = new Material(lifeImage.material);
		lifeImage.material = _lifeBar;

		_moveBar = new Material(movementImage.material);
		movementImage.material = _moveBar;

		_abilities = transform.Find("abilities");
		_enchantments = transform.Find("enchantments");
		_cancelButton = transform.Find("cancel").gameObject;

		var actions = transform.Find("actions");
		_actions = new List<Image>();
		foreach (Transform child in actions) {
			_actions.Add(child.Find("icon").GetComponent<Image>());
		}
	}

	public void SetUnit(BattleUnitController battleUnit, BattleUIController ui) {
		_unit = battleUnit;
		_ui = ui;

		_image.sprite = UnityHelper.LoadSprite("icons/units/" + _unit._stats.Name);

		_movementLast = battleUnit.Moves;

		_livesLast = battleUnit.GetLives();

		var unit = _unit.GetUnitStats();

		_hasMana = unit.GetMaxMana() != 0;

		// Old items are destroyed before new ones are created for the new unit.
		foreach (Transform child in _abilities) {
			Destroy(child.gameObject);
		}
		foreach (var ability in unit.Abilities) {
			if (ability.VisibleInGui()) {
				UnitAbilityItem.Create(this, ui, ability, _abilities);
			}
		}

		// The cancel button appears only for a unit owned by the current player when that player
		// is human.
		var isMine = _unit.GetOwner() == ui.CurrentPlayer() &&
				     ui.CurrentPlayer().Type() == PlayerController.PlayerType.Human;

		foreach (Transform child in _enchantments) {
			Destroy(child.gameObject);
		}

		foreach (var ability in unit.Passives) {
			var p = ability._source.GetPriority();
			// Only passives with Spell or Default priority get an enchantment icon.
			if (p == PassiveAbility.Priority.Spell || p == PassiveAbility.Priority.Default) {
				UnitEnchantmentItem.Create(ability, _enchantments);
			}
		}

		_cancelButton.SetActive(isMine);
	}

	public BattleUnitController GetUnit() {
		return _unit;
	}

	void UpdateAbilities() {
		foreach (Transform child in _abilities) {
			var abilityItem = child.GetComponent<UnitAbilityItem>();
			abilityItem.Activate(_ui.CurrentPlayer());
		}
	}

	public void OnCancelUnit() {
		_ui.Cancel();
	}

	public void OnShowExtendedInfo() {
		_ui.ShowUnitExtendedInfo(_unit.GetUnitStats());
	}

	public void OnSelectAbility(Ability ability) {
		// Selection is ignored once the unit has no action points left.
		if (_unit.GetActionPoints() <= 0) {
			return;
		}
		_ui.OnSelectAbility(ability, _unit.gameObject);
		SelectAbility(ability);
	}

	public void SelectAbility(Ability ability) {
		foreach (Transform child in _abilities) {
			var abilityItem = child.GetComponent<UnitAbilityItem>();
			abilityItem.Select(ability == abilityItem.GetAbility());
		}
	}

	void UpdateActionPoints() {
		int n = 0;
		int actionPoints = _unit.GetActionPoints();
		int maxActions = _unit.GetMaxActionPoints();
		foreach (var icon in _actions) {
			// Icons beyond the unit's maximum are hidden; unspent points are white and spent ones
			// dark. Example: maximum 2 with 1 left shows one white icon, one dark icon and hides
			// the rest.
			icon.transform.parent.gameObject.SetActive(n < maxActions);
			icon.color = n < actionPoints ? Color.white : new Color(0x37 / 255.0f, 0x2d / 255.0f, 0x4b / 255.0f);
			n += 1;
		}
	}

	/// <summary>
	/// Starts false, so the first frame with action points refreshes the abilities.
	/// </summary>
	bool _canCast;
	// Update is called once per frame
	void Update() {
		if (!_unit) {
			return;
		}

		var lives = _unit.GetLives();
		var maxLives = _unit.GetMaxLives();

		var moves = _unit.Moves;
		var maxMoves = _unit.GetMaxMoves();

		_lives.text = lives + "";
		_livesMax.text = maxLives + "";

		_movement.text = moves + "";
		_movementMax.text = maxMoves + "";

		var livesDir = _livesLast >= lives ? -1 : 1;
		// Decreases animate at 10 per second down to the real value, while increases jump at once
		// because the real value wins the Max. Example: shown 20, real 15 reaches 15 after half a
		// second.
		_livesLast = Mathf.Max(_livesLast + Time.deltaTime * 10 * livesDir, lives);

		var movesDir = _movementLast >= moves ? -1 : 1;
		_movementLast = Mathf.Max(_movementLast + Time.deltaTime * 10 * movesDir, moves);


		_lifeBar.SetFloat("_progress", _livesLast / maxLives);
		_moveBar.SetFloat("_progress", _movementLast / maxMoves);

		UnitStats unit = _unit.GetUnitStats();
		if (_hasMana) {
		}

		// The count is shown only for stacks of more than one.
		_count.gameObject.SetActive(unit.GetCount() > 1);
		_count.text = "" + unit.GetCount();

		var actionPoints = _unit.GetActionPoints();

		// Refresh the abilities whenever the unit runs out of or regains action points.
		if (_canCast && actionPoints <= 0) {
			UpdateAbilities();
			_canCast = false;
		} else if (!_canCast && actionPoints > 0) {
			UpdateAbilities();
			_canCast = true;
		}

		UpdateActionPoints();
	}
}
