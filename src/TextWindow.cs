using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plain text pop-up; closing it goes through the CallbackWindow close path.
/// </summary>
public class TextWindow : CallbackWindow
{
   //--------------------------------------------------------------------------------
   public Text _text;

   //--------------------------------------------------------------------------------
   /// <summary>
   /// The UI script that is referenced by the button "Continue."
   /// </summary>
   public void OnContinue()
   {
      this.Close();
   }
}
