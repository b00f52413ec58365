using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// World-map messages for resources gained or spent, e.g. "+50 gold", or "+15 gold" with "每天"
/// when daily: the resources panel makes them, and they go after a title's lifetime.
/// </summary>
public static class WorldTitleManager
{
	public static void CreateResourceMessage(ResourceType type, int value, bool isDaily)
	{
		ResourcesPanel panel = Object.FindObjectOfType<ResourcesPanel>();
		if (value == 0 || panel == null)
		{
			return;
		}
		GameObject message = panel.CreateIncomeMessage(type, value, isDaily);
		message.GetComponent<Text>().text = (value > 0 ? "+" : "") + value + " " + type.ToString().ToLower();
		Object.Destroy(message, TitleManager.LifeTime);
	}
}
