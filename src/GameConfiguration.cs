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
