/*
 * Builds and drives one ability icon in the unit panel; clicks pass the ability back to the panel,
 * which handles selection.
 */
using SkyEngine;

using UnityEngine;
using UnityEngine.UI;

public class UnitAbilityItem : AbilityItem {

	UnitPanelController _panel;

	public static UnitAbilityItem Create(UnitPanelController panel, GameUIController ui, Ability ability, Transform parent) {
		// The prefab is parented first, then its scale and position are reset so it fits the
		// layout.
		var go = UnityHelper.CreatePrefab("gui/unitPanel/unitAbilityPrefab", parent);
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.zero;

		var unitAbilityItem = go.GetComponent<UnitAbilityItem>();
		unitAbilityItem._panel = panel;
		unitAbilityItem._ui = ui;
		unitAbilityItem._ability = ability;
		unitAbilityItem._name.text = ability.Name;
		// Icons are looked up by the ability name in lower case.
		unitAbilityItem._icon.sprite = UnityHelper.LoadSprite("icons/spells/" + ability.Name.ToLower());

		unitAbilityItem.Activate(panel.GetUnit().GetOwner());

		return unitAbilityItem;
	}

	public void OnSelect() {
		_panel.OnSelectAbility(_ability);
	}

	public override void Select(bool value) {
		base.Select(value);
		// The selected icon stops receiving raycasts, so clicking it again does nothing until it
		// is deselected.
		_icon.raycastTarget = !value;
	}

	public void Activate(PlayerController player) {
		bool isClickable = true;

		_icon.raycastTarget = isClickable;
		_icon.color = isClickable ? Color.white : Color.gray;
	}
}
