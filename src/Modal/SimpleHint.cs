/*
 * Shows a text hint at an anchored position, with a background widened to fit the text, and can
 * close itself after a timeout. Create records the start time. Update closes the hint once
 * interval seconds have passed. An interval of zero or less turns the timeout off.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Modal
{
   public class SimpleHint : HintModal
   {
      //--------------------------------------------------------------------------------
      public RectTransform _background;

      private float        _startTime;
      private float        _interval;
      private bool         _checkTimeout;

      //--------------------------------------------------------------------------------
      public static SimpleHint Create(string text, Vector2 anchoredPosition, float interval = 0.0f)
      {
         SimpleHint hint = ModalWindow.CreateModal<SimpleHint>("simpleHintPrefab");

         hint._mainText.text  = text;
         hint._anchoredPosition = anchoredPosition;
         
         hint._checkTimeout     = interval > 0.0f;
         hint._interval         = interval;
         hint._startTime        = Time.time;

         return hint;
      }

      //--------------------------------------------------------------------------------
      public void Start()
      {
         // Adds half the text's preferred width to the background's existing width. This runs in
         // Start, after Create has set the text.
         _background.sizeDelta += new Vector2(_mainText.preferredWidth / 2.0f, 0.0f);
      }

      //--------------------------------------------------------------------------------
      protected override void Update()
      {
         base.Update();

         if (_checkTimeout && _interval + _startTime < Time.time)
         {
            Close();
            // Clearing the flag stops Close from being called again on later frames while the
            // close animation plays.
            _checkTimeout = false;
         }
      }
   }
}
