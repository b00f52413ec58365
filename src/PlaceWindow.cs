/*
 * Fills a text window from a PlaceInfo: its title goes into the main text, its info into the body
 * text and its sprite into the image.
 */
using UnityEngine.UI;

public class PlaceWindow : TextWindow
{
   //--------------------------------------------------------------------------------
   public Image _image;

   //--------------------------------------------------------------------------------
   public static PlaceWindow Create(PlaceInfo info)
   {
      PlaceWindow newWindow = CreateModal<PlaceWindow>("placeWindowPrefab");

      newWindow._mainText.text = info._title;
      newWindow._text.text    = info._info;
      newWindow._image.sprite = info._sprite;

      return newWindow;
   }
}
