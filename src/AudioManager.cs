using UnityEngine;

/// <summary>
/// Plays the game's music and sounds. Headless there is no sound device, so it keeps the last
/// track asked for and where, and plays nothing.
/// </summary>
public static class AudioManager
{
	public enum Track
	{
		MenuTheme,
		Event,
		GoldCoins,
		Construction,
		Deconstruction
	}

	public static Track? LastTrack { get; private set; }

	/// <summary>
	/// A null source plays the track as music; an object plays it as a sound there.
	/// </summary>
	public static void Play(Track track, GameObject source)
	{
		LastTrack = track;
	}
}
