using UnityEngine;

/// <summary>
/// The five player colours, chosen by index.
/// </summary>
public static class FlagColor
{
	private static readonly Color[] _colors = {
		new Color(0.8f, 0.1f, 0.1f),
		new Color(0.1f, 0.3f, 0.9f),
		new Color(0.1f, 0.7f, 0.2f),
		new Color(0.9f, 0.8f, 0.1f),
		new Color(0.6f, 0.2f, 0.8f)
	};

	public static Color GetColor(int index)
	{
		return _colors[index];
	}
}
