/*
 * Builds one enchantment icon for a passive ability in the unit panel, with a duration counter for
 * timed buffs, and opens a hint describing the ability when clicked.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using SkyEngine;

public class UnitEnchantmentItem : MonoBehaviour {
	PassiveAbility _ability;
	public Image _icon;
	public Text _text;

	public static UnitEnchantmentItem Create(PassiveAbility ability,
                                         Transform parent) {
		var go = UnityHelper.CreatePrefab("gui/unitPanel/enchantmentPrefab", parent);
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.zero;

		var enchantmentItem = go.GetComponent<UnitEnchantmentItem>();
		enchantmentItem._ability = ability;
		// Spaces are removed for the icon path, so a name such as "Stone Skin" loads
		// "icons/abilities/StoneSkin".
		string abilityId = ability.Name.Replace(" ", string.Empty);
		enchantmentItem._icon.sprite =
				UnityHelper.LoadSprite("icons/abilities/" + abilityId);

		var buffPassive = ability as BuffPassive;
		// The counter is shown only for buffs with a positive duration; other items keep the
		// prefab's default text state.
		if (buffPassive != null && buffPassive.GetDuration() > 0) {
			enchantmentItem._text.gameObject.SetActive(true);
			enchantmentItem._text.text = buffPassive.GetDuration() + "";
		}
		return enchantmentItem;
	}

	public void OnClick() {
		// The hint is anchored at the item's centre on the canvas.
		var hintModal = Modal.HintModal.CreateAbility(_ability, _icon.sprite,
                   Modal.HintableItem.GetPositionOnCanvas(transform, new Vector2(0.5f, 0.5f)));
		Modals.Open(hintModal);
	}
}
