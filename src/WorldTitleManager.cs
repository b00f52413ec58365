using UnityEngine;

/// <summary>
/// World-map titles for resources gained or spent, e.g. "+50 gold" or "+15 gold per day".
/// </summary>
public static class WorldTitleManager
{
	public static void CreateResourceMessage(ResourceType type, int value, bool isDaily)
	{
		if (value == 0)
		{
			return;
		}
		string text = (value > 0 ? "+" : "") + value + " " + type.ToString().ToLower() + (isDaily ? " per day" : "");
		TitleManager.CreateTitle(text, type == ResourceType.GOLD ? Color.yellow : Color.blue, null);
	}
}
