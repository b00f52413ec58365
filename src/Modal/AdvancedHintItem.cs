/*
 * Builds an icon from a prefab with the given sprite and keeps a title and text. A click passes
 * them to a hint window, together with the icon's sprite and the item's centre on the canvas.
 */
using UnityEngine;

namespace Modal
{
   /// <summary>
   /// Icon that shows a title and a description when clicked.
   /// </summary>
   public class AdvancedHintItem : HintableItem
   {
      private string _title;
      private string _info;

      //--------------------------------------------------------------------------------
      public static AdvancedHintItem Create(Transform parent, string title, string info, Sprite sprite)
      {
         AdvancedHintItem item = CreateItem<AdvancedHintItem>("advancedHintItemPrefab", parent, sprite);
         item._title = title;
         item._info  = info;
         return item;
      }

      //--------------------------------------------------------------------------------
      protected override HintModal CreateHint(Vector2 anchoredPosition)
      {
         // Reads the icon's sprite at click time, so a sprite changed after Create shows in the
         // hint.
         return HintModal.Create("hintPrefab", _title, _info, _icon.sprite, anchoredPosition);
      }
   }
}
