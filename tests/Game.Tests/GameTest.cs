using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Starts the program as the host does, in a fresh data folder, and drives it with the host's
/// commands.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string DataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest(string profile = "Alice")
    {
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataPath);
        GameConfiguration.playerProfile = profile;
        UnityEngine.Random.InitState(1);
        Host.Start();
    }

    /// <summary>Runs a command and fails on an error it prints.</summary>
    protected string Run(string command)
    {
        string output = Host.Run(command);
        Assert.False(output.StartsWith("error"), command + ": " + output);
        return output;
    }

    /// <summary>Plays the main menu up to the demo's first turn, and closes its window.</summary>
    protected void StartGame(string type = "Singleplayer", bool closeWindow = true)
    {
        Run("click Canvas/Menu/pages/MainPage/Buttons/NewGame");
        Run("click Canvas/Menu/pages/NewGamePage/Buttons/" + type);
        Run("click Canvas/Menu/pages/SelectScenarioPage/nextButton");
        Run("click Canvas/Menu/pages/SetupScenarioPage/nextButton");
        Run("frames 60");
        if (closeWindow) Run("click Canvas/Modals/newTurnWindowPrefab/continueButton");
    }

    protected static PlayerController[] Players()
    {
        return Find<GameController>("arena").GetPlayers().ToArray();
    }

    protected static WorldHexagonController Hex(int x, int y)
    {
        return (WorldHexagonController)Find<WorldMapController>("arena/worldMap").GetHex(x, y);
    }

    protected string Screen()
    {
        return Host.Run("screen");
    }

    protected static T Find<T>(string path)
    {
        return Host.Find(path).GetComponent<T>();
    }

    public void Dispose()
    {
        Assert.Empty(PlayerLoop.Errors);
        try { Directory.Delete(DataPath, true); } catch (IOException) { }
    }
}
