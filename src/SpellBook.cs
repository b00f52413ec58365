using System;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Parts of the battle spell book shown by SpellBookController.
/// </summary>
public static class SpellBook {
	/// <summary>
	/// One spell of the book: a button with the spell's name and mana cost that picks the spell.
	/// </summary>
	public class SpellItem : MonoBehaviour {
		public MagicAbility _spell;
		private Action<MagicAbility> _onSelect;
		private Button _button;

		public static SpellItem Create(MagicAbility spell, Transform parent, Action<MagicAbility> onSelect) {
			SpellItem item = UnityHelper.CreateObject<SpellItem>(parent, spell.Name);
			item._spell = spell;
			item._onSelect = onSelect;
			item._button = item.gameObject.AddComponent<Button>();
			item._button.onClick.AddListener(item.OnSelect);
			UnityHelper.CreateObject<Text>(item.transform, "name").text = spell.Name;
			UnityHelper.CreateObject<Text>(item.transform, "manaCost").text = spell.ManaCost.ToString();
			return item;
		}

		/// <summary>
		/// A spell the player cannot cast now stays listed but cannot be picked.
		/// </summary>
		public void Activate(bool canCast) {
			_button.interactable = canCast;
		}

		public void OnSelect() {
			if (_button.interactable) {
				_onSelect(_spell);
			}
		}
	}
}
