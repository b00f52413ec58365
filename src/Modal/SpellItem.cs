/*
 * Builds a spell icon from a prefab and keeps the spell. A click hands the spell to SpellHint,
 * with the icon's sprite and the item's centre on the canvas, and SpellHint builds the hint.
 */
using UnityEngine;

namespace Modal
{
   /// <summary>
   /// Spell icon that shows the spell's hint with its mana cost when clicked.
   /// </summary>
   public class SpellItem : HintableItem
   {
      private MagicAbility _spell;

      //--------------------------------------------------------------------------------
      public static SpellItem Create(Transform parent, MagicAbility spell)
      {
         // The sprite path uses the lower-cased spell name, so a spell named Fire loads
         // icons/spells/fire.
         SpellItem item = CreateItem<SpellItem>("spellItemPrefab", parent,
                                                UnityHelper.LoadSprite("icons/spells/" + spell.Name.ToLower()));
         item._spell = spell;
         return item;
      }

      //--------------------------------------------------------------------------------
      protected override HintModal CreateHint(Vector2 anchoredPosition)
      {
         return SpellHint.Create(_spell, _icon.sprite, anchoredPosition);
      }
   }
}
