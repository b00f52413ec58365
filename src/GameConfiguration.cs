/// <summary>
/// Also selects the autosave folder by its name.
/// </summary>
public enum GameType {
	Singleplayer,
	LocalMultiplayer,
	OnlineMultiplayer,
	Editor
}

public enum GameVersion {
	/// <summary>
	/// Demo limits play to ten rounds on the world map.
	/// </summary>
	Demo = 0,
	Full = 1
}

/// <summary>
/// What the main menu chose for the game that starts: its type, the scenario or saved game to
/// load, and the player's profile name, which PlayerPrefs keeps between runs.
/// </summary>
public static class GameConfiguration {
	public static readonly GameVersion _gameVersion = GameVersion.Demo;
	public static GameType _gameType = GameType.Singleplayer;
	public static System.Xml.XmlNode _mapNode;
	public static string playerProfile = UnityEngine.PlayerPrefs.GetString("playerProfile", string.Empty);

	public static void SetPlayerProfile(string name) {
		playerProfile = name;
		UnityEngine.PlayerPrefs.SetString("playerProfile", name);
	}
}
