/*
 * Tutorial hint popup built from a prefab, with its text, position on the canvas and an optional
 * callback. The callback runs when the modal is destroyed, before the base cleanup.
 */
using UnityEngine;

namespace Modal
{

	public class TutorialHintModal : HintModal
	{
		Callback _callback;

		// MAIN INTERFACE -----------------------

		public static TutorialHintModal Create(string mainText, Vector2 anchoredPosition, Callback callback = null)
		{
			var res = CreateModal<TutorialHintModal>("tutorialHintPrefab");
			res._mainText.text = mainText;
			res._anchoredPosition = anchoredPosition;
			res._callback = callback;
			return res;
		}

		// MODAL INTERFACE ------------------

		protected override void Destroy()
		{
			// Firing before base.Destroy lets the callback run while the modal still exists.
			if (_callback != null)
				_callback();
			base.Destroy();
		}

	}

}
