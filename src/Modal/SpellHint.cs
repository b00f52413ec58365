/*
 * Builds a spell hint through HintModal.Create from the spell's name, info, sprite and position,
 * then adds the spell's mana cost.
 */
using UnityEngine;

using UnityEngine.UI;

namespace Modal
{
   public class SpellHint : HintModal
   {
      //--------------------------------------------------------------------------------
      public Text _mana;

      //--------------------------------------------------------------------------------
      public static SpellHint Create(MagicAbility spell, Sprite sprite, Vector2 position)
      {
         // Relies on spellHintPrefab carrying a SpellHint component. The as-cast gives null
         // otherwise.
         SpellHint newHint = (HintModal.Create("spellHintPrefab", spell.Name, spell.GetInfo(), sprite, position)) as SpellHint;

         newHint._mana.text = spell.ManaCost.ToString();

         return newHint;
      }
   }
}
