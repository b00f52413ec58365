/*
 * Offers the visitor a ship for a fixed gold price. OnPurchase checks the visitor's gold first. If
 * it is too low, every resource panel is flagged as insufficient and the window stays open.
 * Otherwise the gold is subtracted, PurchaseShip is called on the shipyard and the window closes.
 */
using UnityEngine;
using UnityEngine.UI;

//--------------------------------------------------------------------------------
public class ShipyardWindow : ModalWindow
{
   public Transform _resources;
   
   private PlayerController _visitor;

   private ShipyardController _shipyard;
   /// <summary>
   /// Ship price. Create also shows it in the gold resource panel.
   /// </summary>
   private int _gold = 100;

   //--------------------------------------------------------------------------------
   public static ShipyardWindow Create(ShipyardController shipyard, PlayerController visitor)
   {
      ShipyardWindow newWindow = UnityHelper.CreatePrefab("gui/modals/shipyardWindowPrefab",
                                                          null).GetComponent<ShipyardWindow>();

      newWindow._visitor  = visitor;
      newWindow._shipyard = shipyard;

      PanelItemResource.Create(newWindow._resources, "gold", newWindow._gold, null);

      return newWindow;
   }

   //--------------------------------------------------------------------------------
   public void OnPurchase()
   {
      // Is the player able to pay?
      if (_visitor.GetGold() < _gold)
      {
         foreach (Transform resourcePanel in _resources)
         {
            PanelItemResource resource = resourcePanel.GetComponent<PanelItemResource>();
            resource.InsufficientResource("gold", _visitor.GetGold());
         }
         return;
      }

      // Payment is made by adding the negative price.
      _visitor.AddGold(-_gold);
      _shipyard.PurchaseShip();
      
      this.Close();
   }

   //--------------------------------------------------------------------------------
   public void OnClose()
   {
      this.Close();
   }
}
