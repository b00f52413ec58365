using UnityEngine;

public static class Config {
	public static class Colors {
		public static readonly Color Green = new Color(0.13725f, 0.82352f, 0.09803f);
		public static readonly Color Red = new Color(1f, 0.09803f, 0.09803f);
	}

	/// <summary>
	/// Total experience needed to reach a level: 0 for level 1, then 100, 300, 600, 1000, 1500.
	/// </summary>
	public static int ExperienceForLevel(int level) {
		return 50 * level * (level - 1);
	}
}
