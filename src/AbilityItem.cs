using UnityEngine;
using UnityEngine.UI;

using Modal;

/// <summary>
/// Ability icon with its name; a click shows the ability's hint.
/// </summary>
public class AbilityItem : HintableItem {
	public Text _name;

	protected Ability _ability;
	protected GameUIController _ui;

	/// <summary>
	/// A positive level marks an ability the hero unlocks at that level; it is shown greyed.
	/// </summary>
	public static AbilityItem Create(Transform parent, PassiveAbility ability, int level) {
		AbilityItem item = CreateItem<AbilityItem>("abilityItemPrefab", parent,
				UnityHelper.LoadSprite("icons/abilities/" + ability.Name.Replace(" ", string.Empty)));
		item._ability = ability;
		item._name.text = level > 0 ? ability.Name + " (level " + level + ")" : ability.Name;
		if (level > 0) {
			item._icon.color = Color.gray;
		}
		return item;
	}

	public Ability GetAbility() {
		return _ability;
	}

	public virtual void Select(bool value) {
		_name.color = value ? Color.yellow : Color.white;
	}

	protected override HintModal CreateHint(Vector2 anchoredPosition) {
		return HintModal.Create("hintPrefab", _ability.Name, _ability.GetInfo(), _icon.sprite, anchoredPosition);
	}
}
