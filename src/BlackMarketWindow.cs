/*
 * Shows a shop window that pairs each artifact from a market with one UI slot, showing its price
 * and a clickable item that tries to buy it for the customer army. Create stores the market and
 * customer before filling the slots, because UpdateArtifacts reads both. A successful purchase
 * rereads the market's whole list into the slots. A failed purchase plays an
 * insufficient-resources effect on that slot's price label.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using UnityEngine.UI;

public class BlackMarketWindow : ModalWindow
{
   //--------------------------------------------------------------------------------
   [System.Serializable]
   public struct UIArtefactSlot
   {
      /// <summary>
      /// Price label, hidden together with the ribbon when the slot has no artifact.
      /// </summary>
      public Text _price;
      public GameObject _ribbon;
      /// <summary>
      /// Parent of the spawned artifact item. Its children are destroyed on every refresh.
      /// </summary>
      public Transform _slot;
   }

   private BlackMarketController _market;
   private ArmyController _customer;
   /// <summary>
   /// Assigned in the prefab. It needs at least as many entries as the market returns artifacts,
   /// because UpdateArtifacts indexes it by position.
   /// </summary>
   public List<UIArtefactSlot> _slots;

   //--------------------------------------------------------------------------------
   public static BlackMarketWindow Create(BlackMarketController market, ArmyController customer)
   {
      BlackMarketWindow window = CreateModal<BlackMarketWindow>("blackMarketWindowPrefab");

      // Backup the items for the shop
      window._market   = market;
      window._customer = customer;

      window.UpdateArtifacts();
      
      return window;
   }

   //--------------------------------------------------------------------------------
   private void UpdateArtifacts()
   {
      int id = 0;

      // Null entries stay in the list and mean an empty slot, so slot N always shows artifact N.
      ReadOnlyCollection<Artifact> artifacts = _market.GetArtifacts();
      foreach (Artifact artifact in artifacts)
      {
         UIArtefactSlot slot = _slots[id];

         bool hasShopItem = (artifact != null);

         slot._price.gameObject.SetActive(hasShopItem);
         slot._ribbon.gameObject.SetActive(hasShopItem);

         // Clearing first keeps repeated refreshes from stacking item objects in the same slot.
         UnityHelper.DestroyChildren(slot._slot);

         if (hasShopItem)
         {
            int price = _market.GetArtifactPrice(artifact);
            slot._price.GetComponent<Text>().text = price.ToString();

            Modal.ArtifactItem.Create(slot._slot,
                                      artifact,
                                      price,
                                      delegate
                                      {
                                         // The delegate captures this iteration's artifact and
                                         // slot copy. The copy still references the same price
                                         // Text, so the failure effect lands on the right label.
                                         OnBuy(artifact, slot._price.gameObject);
                                      });


         }
         
         id++;
      }
   }

   //--------------------------------------------------------------------------------
   private void OnBuy(Artifact     artifact,
                      GameObject   price)
   {
      // The result of BuyArtifact picks the branch. On success every slot is rebuilt so the window
      // matches the market after the sale.
      if (_market.BuyArtifact(artifact, _customer))
      {
         // Refill the everything
         UpdateArtifacts();
      }
      else
      {
         FX.IntervalEffect.Create<FX.InsufficientResourcesEffect>(price);
      }

   }
}
