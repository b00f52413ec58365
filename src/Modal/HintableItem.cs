using UnityEngine;
using UnityEngine.UI;

namespace Modal
{
   /// <summary>
   /// Item with an icon that shows a hint about itself when clicked.
   /// </summary>
   public abstract class HintableItem : MonoBehaviour
   {
      //--------------------------------------------------------------------------------
      public Image _icon;

      //--------------------------------------------------------------------------------
      protected abstract HintModal CreateHint(Vector2 anchoredPosition);

      //--------------------------------------------------------------------------------
      public void OnClick()
      {
         Modals.Open(CreateHint(GetPositionOnCanvas(transform, new Vector2(0.5f, 0.5f))));
      }

      //--------------------------------------------------------------------------------
      /// <summary>
      /// The point of the rectangle at the given anchor (0,0 bottom left, 1,1 top right), as an
      /// offset from the centre of the canvas, which is what a hint's anchored position means.
      /// </summary>
      public static Vector2 GetPositionOnCanvas(Transform transform, Vector2 anchor)
      {
         RectTransform rect = (RectTransform)transform;
         Vector2 offset = new Vector2((anchor.x - rect.pivot.x) * rect.sizeDelta.x,
                                      (anchor.y - rect.pivot.y) * rect.sizeDelta.y);
         Vector3 position = rect.position - Modals.GetCanvas().transform.position;

         return new Vector2(position.x, position.y) + offset;
      }

      //--------------------------------------------------------------------------------
      protected static T CreateItem<T>(string prefabName, Transform parent, Sprite sprite) where T : HintableItem
      {
         GameObject go = UnityHelper.CreatePrefab("gui/items/" + prefabName, parent);
         go.transform.localPosition = Vector3.zero;
         go.transform.localScale    = Vector3.one;

         T item = go.GetComponent<T>();
         item._icon.sprite = sprite;
         return item;
      }
   }
}
