/*
 * Builds text windows for two finds: a treasure showing a gold amount and an artifact, and a spell
 * scroll showing the spell's name and item. Each variant adds the callback to the window's list,
 * places its item under the image's transform and plays the event audio track.
 */
using UnityEngine;

public class ResourceWindow : TextWindow
{
   //--------------------------------------------------------------------------------
   public UnityEngine.UI.Image _image;

   //--------------------------------------------------------------------------------
   public static ResourceWindow CreateTreasure(int gold, Artifact artifact, CallbackWindow.Callback callback = null)
   {
      ResourceWindow window = CreateModal<ResourceWindow>("resourceTreasureWindowPrefab");
      window._text.text = gold.ToString();

      // Passes price 0 and no click handler, so clicking this artifact does nothing.
      Modal.ArtifactItem.Create(window._image.transform, artifact, 0, null);

      window._callback.Add(callback);
      AudioManager.Play(AudioManager.Track.Event, null);

      return window;
   }

   //--------------------------------------------------------------------------------
   public static ResourceWindow CreateScroll(MagicAbility spell, CallbackWindow.Callback callback)
   {
      ResourceWindow window = CreateModal<ResourceWindow>("resourceScrollWindowPrefab");
      window._mainText.text = spell.Name;
      window._text.text     = "伤害法术";

      window._callback.Add(callback);

      Modal.SpellItem.Create(window._image.transform, spell);

      AudioManager.Play(AudioManager.Track.Event, null);

      return window;
   }
}
