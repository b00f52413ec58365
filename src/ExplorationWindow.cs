/*
 * Shows a place's main and info text, and on Continue lets the stored visitor explore the place
 * and closes the window. Create has to run first because OnContinue uses the place and visitor it
 * stores.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExplorationWindow : ModalWindow
{
   //--------------------------------------------------------------------------------
   public Text  _text;
   public Image _image;

   private ExplorablePlaceController _place;
   private OwnedObjectController     _visitor;

   //--------------------------------------------------------------------------------
   public static ExplorationWindow Create(ExplorablePlaceController place,
                                          OwnedObjectController     visitor)
   {
      ExplorationWindow window = CreateModal<ExplorationWindow>("explorationWindowPrefab");

      window._place        = place;
      window._visitor      = visitor;
      window._mainText.text = place.GetMainText();
      window._text.text = place.GetInfoText();
      return window;
   }


   //--------------------------------------------------------------------------------
   /// <summary>
   /// The UI script that is referenced by the button "Continue."
   /// </summary>
   public void OnContinue()
   {
      // Exploration happens only here, so closing the window through Break skips it.
      _place.Explore(_visitor);
      this.Close();
   }
}
