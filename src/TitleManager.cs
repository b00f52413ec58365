using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Short messages shown for a few seconds: over the object they concern, or on the screen's canvas
/// when there is none, coloured after the player they concern.
/// </summary>
public static class TitleManager
{
	public const float LifeTime = 3f;

	public static void CreateMessage(string text, PlayerController player, Transform parent)
	{
		CreateTitle(text, player ? player.GetColor() : Color.white, parent);
	}

	public static void CreateTitle(string text, Color color, Transform parent)
	{
		if (parent == null)
		{
			Canvas canvas = Object.FindObjectOfType<Canvas>();
			parent = canvas ? canvas.transform : null;
		}
		Text title = UnityHelper.CreateObject<Text>(parent, "title");
		title.text = text;
		title.color = color;
		Object.Destroy(title.gameObject, LifeTime);
	}
}
