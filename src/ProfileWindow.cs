/*
 * Asks for a profile name, passes the typed text to a callback when Continue is pressed, then
 * closes. Continue is enabled only while the input field holds text, which Update checks every
 * frame through the placeholder's visibility.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ProfileWindow : ModalWindow
{
   public delegate void CallbackHandler(string name);

   //--------------------------------------------------------------------------------
   public InputField _inputField;
   public Button     _continueButton;

   private CallbackHandler _onCallback;

   //--------------------------------------------------------------------------------
   public static ProfileWindow Create(string profileName, CallbackHandler callback)
   {
      ProfileWindow newWindow = UnityHelper.CreatePrefab("gui/modals/profileWindowPrefab",
                                                          null).GetComponent<ProfileWindow>();

      // An empty name leaves the field empty, so its placeholder shows and Continue starts
      // disabled.
      bool hasName = profileName != string.Empty;

      newWindow._continueButton.interactable = hasName;
      newWindow._onCallback = callback;

      if (hasName)
      {
         newWindow._inputField.text = profileName;
      }

      return newWindow;
   }

   //--------------------------------------------------------------------------------
   public void Update()
   {
      // A Unity InputField shows its placeholder only while its text is empty, so this tracks
      // whether a name has been typed.
      _continueButton.interactable = !_inputField.placeholder.IsActive();
   }

   //--------------------------------------------------------------------------------
   /// <summary>
   /// The UI script that is referenced by the button "Continue."
   /// </summary>
   public void OnContinue()
   {
      _onCallback(_inputField.text);
      this.Close();
   }
}
