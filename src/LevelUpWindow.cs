using UnityEngine;

/// <summary>
/// Tells that a hero gained a level and lists the abilities the level brings.
/// </summary>
public class LevelUpWindow : TextWindow
{
   public Transform _abilities;

   //--------------------------------------------------------------------------------
   public static LevelUpWindow Create(HeroStats hero, LevelBonus bonus)
   {
      LevelUpWindow window = CreateModal<LevelUpWindow>("levelUpWindowPrefab");
      window._mainText.text = hero.Title;
      window._text.text = "Level " + hero.Level;

      // Abilities past the last slot are not shown.
      int i = 0;
      foreach (PassiveAbility passive in bonus.GetPassives())
      {
         if (i >= window._abilities.childCount)
         {
            break;
         }
         AbilityItem.Create(window._abilities.GetChild(i), passive, 0);
         i++;
      }

      return window;
   }
}
