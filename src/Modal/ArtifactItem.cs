using UnityEngine;

namespace Modal
{
   /// <summary>
   /// Artifact icon showing the artifact's hint when clicked; with a buy callback its buy button
   /// shows too.
   /// </summary>
   public class ArtifactItem : HintableItem
   {
      public GameObject _buyButton;

      private Artifact _artifact;
      private int      _price;
      private Callback _onBuy;

      //--------------------------------------------------------------------------------
      public static ArtifactItem Create(Transform parent, Artifact artifact, int price, Callback onBuy)
      {
         ArtifactItem item = CreateItem<ArtifactItem>("artifactItemPrefab", parent,
                                                      UnityHelper.LoadSprite("icons/artifacts/" + artifact.Name));
         item._artifact = artifact;
         item._price    = price;
         item._onBuy    = onBuy;
         item._buyButton.SetActive(onBuy != null);
         return item;
      }

      //--------------------------------------------------------------------------------
      public void OnBuy()
      {
         _onBuy();
      }

      //--------------------------------------------------------------------------------
      protected override HintModal CreateHint(Vector2 anchoredPosition)
      {
         // A price of zero is a gift, so no price is told.
         string info = _artifact.GetInfo() + (_price > 0 ? "\nPrice: " + _price : string.Empty);
         return HintModal.Create("hintPrefab", _artifact.Name, info, _icon.sprite, anchoredPosition);
      }
   }
}
