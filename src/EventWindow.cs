/*
 * Builds a modal event window from the "eventWindowPrefab" prefab, filling in the title and body
 * text and storing whether it can be dismissed, plus the callback. When opened, it adds a blur
 * effect to the game camera, but only if blur was requested and a camera exists.
 */
using UnityEngine;

/// <summary>
/// Text window telling the player of an event on the map.
/// </summary>
public class EventWindow : TextWindow
{
   private bool _blur;

   //--------------------------------------------------------------------------------
   public static EventWindow Create(string title, string text, bool breakable = true, Callback callback = null, bool blur = false)
   {
      EventWindow window = CreateModal<EventWindow>("eventWindowPrefab");
      window._mainText.text = title;
      window._text.text = text;
      window._breakable = breakable;
      window._blur = blur;
      window._callback.Add(callback);

      return window;
   }

   //--------------------------------------------------------------------------------
   public override void Open()
   {
      base.Open();

      CameraController cameraController = CameraController.GetCamera();
      if (_blur && cameraController)
      {
         // The effect goes into _blurEffect, a field inherited from the base window.
         _blurEffect = cameraController.AddEffect<PostFX.BlurEffect>();
      }
   }
}
