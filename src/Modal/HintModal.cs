using UnityEngine;
using UnityEngine.UI;

namespace Modal
{
   /// <summary>
   /// Hint shown over the screen at an anchored position; any click beside it closes it.
   /// </summary>
   public class HintModal : ModalWindow
   {
      //--------------------------------------------------------------------------------
      public Text  _infoText;
      public Image _icon;

      protected Vector2 _anchoredPosition;

      //--------------------------------------------------------------------------------
      public static HintModal Create(string prefabName, string title, string info, Sprite sprite, Vector2 anchoredPosition)
      {
         HintModal hint = CreateModal<HintModal>(prefabName);

         hint._mainText.text    = title;
         hint._infoText.text    = info;
         hint._icon.sprite      = sprite;
         hint._anchoredPosition = anchoredPosition;

         return hint;
      }

      //--------------------------------------------------------------------------------
      public static HintModal CreateAbility(PassiveAbility ability, Sprite sprite, Vector2 anchoredPosition)
      {
         return Create("hintPrefab", ability.Name, ability.GetInfo(), sprite, anchoredPosition);
      }

      //--------------------------------------------------------------------------------
      public override void Awake()
      {
         base.Awake();
         _breakable = true;
      }

      //--------------------------------------------------------------------------------
      /// <summary>
      /// Opening resets the transform, so the hint moves to its anchored position only then.
      /// </summary>
      public override void ResetTransform()
      {
         base.ResetTransform();
         GetComponent<RectTransform>().anchoredPosition = _anchoredPosition;
      }
   }
}
