/*
 * Walks the main menu by scene path and reads the screen dump the host prints. The tests start
 * with an empty profile, so the profile window is open at the start. EnterProfile fills in and
 * confirms that window. OpenSetup then clicks from the main page to the scenario setup page, where
 * tests start a game or rearrange player rows. The frames command advances time, so hints and
 * loading can be checked as they come and go.
 */
using System.IO;
using System.Xml;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MainMenuTests : GameTest
{
    const string Pages = "Canvas/Menu/pages/";
    const string Profile = "Canvas/Modals/profileWindowPrefab";

    /// <summary>
    /// An empty profile name keeps the profile window up until a name is entered.
    /// </summary>
    public MainMenuTests() : base("") { }

    void EnterProfile(string name)
    {
        Run("type " + Profile + "/inputField " + name);
        Run("click " + Profile + "/continueButton");
    }

    void OpenSetup(string gameType)
    {
        EnterProfile("Alice");
        Run("click " + Pages + "MainPage/Buttons/NewGame");
        Run("click " + Pages + "NewGamePage/Buttons/" + gameType);
        Run("click " + Pages + "SelectScenarioPage/nextButton");
    }

    [Fact]
    public void ProfileWindowAsksForANameAndKeepsIt()
    {
        Assert.False(Find<Button>(Profile + "/continueButton").interactable);
        // Host.Run is called directly, because Run would fail the test on the error this click
        // must give.
        Assert.StartsWith("error", Host.Run("click " + Profile + "/continueButton"));

        EnterProfile("Alice");
        Assert.Equal("Alice", GameConfiguration.playerProfile);
        // The name is kept both in the configuration and in PlayerPrefs.
        Assert.Equal("Alice", PlayerPrefs.GetString("playerProfile"));
        Assert.Contains("MainPage/profileName: Alice", Screen());

        Run("click " + Pages + "MainPage/EditProfile");
        // Reopening the window fills in the stored name.
        Assert.Equal("Alice", Find<InputField>(Profile + "/inputField").text);
    }

    [Fact]
    public void CrossroadsAndBackNavigateThePages()
    {
        EnterProfile("Alice");
        Run("click " + Pages + "MainPage/Buttons/LoadGame");
        Run("click " + Pages + "LoadGameMenuPage/Buttons/LocalMultiplayer");
        // Opening the local multiplayer list creates its folder under the test's data path.
        Assert.True(Directory.Exists(System.IO.Path.Combine(DataPath, "LocalMultiplayer")));
        Run("click " + Pages + "LoadGamePage/Back");
        Assert.Contains("LoadGameMenuPage/Buttons/Singleplayer [button]", Screen());
        Run("click " + Pages + "LoadGameMenuPage/Back");

        Run("click " + Pages + "MainPage/Back");
        // Back on the main page asks for confirmation before quitting.
        Assert.Contains("你真的想退出游戏吗?", Screen());
        Run("click Canvas/Modals/yesNoWindowPrefab/No");
        // No keeps the application running; the later Yes starts quitting.
        Assert.False(Application.isQuitting);
        Run("click " + Pages + "MainPage/Back");
        Run("click Canvas/Modals/yesNoWindowPrefab/Yes");
        Assert.True(Application.isQuitting);
    }

    [Fact]
    public void DemoOffersOnlyTheDemoScenario()
    {
        EnterProfile("Alice");
        Run("click " + Pages + "MainPage/Buttons/NewGame");
        Assert.Contains("OnlineMultiplayer [button, disabled]", Screen());
        Run("click " + Pages + "NewGamePage/Buttons/Singleplayer");
        string screen = Screen();
        Assert.Contains("items/mapItemPrefab/textName: Demo\n", screen);
        Assert.Contains("items/mapItemPrefab/textName: Valley (greyed)", screen);
        Assert.Contains("labelName: Demo", screen);

        // Row #1 is the greyed Valley. Tapping it keeps Demo selected and shows a hint that is
        // gone after 30 frames.
        Run("tap " + Pages + "SelectScenarioPage/table/items/#1");
        Assert.Contains("labelName: Demo", Screen());
        Assert.Contains("Not available in demo version.", Screen());
        Run("frames 30");
        Assert.DoesNotContain("Not available", Screen());

        Run("click " + Pages + "SelectScenarioPage/nextButton");
        Assert.Contains("SetupScenarioPage/rightText: Demo, 小", Screen());
    }

    [Fact]
    public void LocalMultiplayerNeedsTwoHumansAndRowsSwap()
    {
        OpenSetup("LocalMultiplayer");
        const string Rows = Pages + "SetupScenarioPage/playersTable/";
        Assert.Contains("Row1/playerDemoItemPrefab [button] 玩家 I. Elves", Screen());
        // After this click Row2 is a computer player, as the swap below shows. That leaves one
        // human, and Next is disabled a frame later.
        Run("click " + Rows + "Row2/playerDemoItemPrefab/controls");
        Run("frames 1");
        Assert.False(Find<Button>(Pages + "SetupScenarioPage/nextButton").interactable);

        TimedHint hint = Find<TimedHint>(Rows + "Row1/playerDemoItemPrefab/hint");
        hint.SetText("Ranger");
        Run("frames 2");
        // A hint shows within two frames and hides itself again within thirty more.
        Assert.True(hint.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Shown"));
        Run("frames 30");
        Assert.True(hint.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Hidden"));

        // Dragging Row1 onto Row2 swaps the players of the two rows.
        Run("drag " + Rows + "Row1/playerDemoItemPrefab " + Rows + "Row2");
        Assert.Contains("Row1/playerDemoItemPrefab [button] 电脑玩家 Undead", Screen());
        Assert.Contains("Row2/playerDemoItemPrefab [button] 玩家 I. Elves", Screen());

        // Single player afterwards can start again.
        Run("click " + Pages + "SetupScenarioPage/Back");
        Run("click " + Pages + "SelectScenarioPage/Back");
        Run("click " + Pages + "NewGamePage/Buttons/Singleplayer");
        Run("click " + Pages + "SelectScenarioPage/nextButton");
        // The two-human rule belongs to local multiplayer only: in single player, Next is enabled
        // again.
        Assert.True(Find<Button>(Pages + "SetupScenarioPage/nextButton").interactable);
    }

    [Fact]
    public void StartAdaptsTheScenarioAndLoadsTheArena()
    {
        OpenSetup("Singleplayer");
        Run("click " + Pages + "SetupScenarioPage/nextButton");
        Assert.Contains("loadingSceneWindowPrefab/mainText: Loading game.", Screen());

        XmlNode players = GameConfiguration._mapNode.SelectSingleNode("players");
        // The entry at index 1 is the human, renamed to the profile; index 0 holds another player.
        XmlNode human = players.ChildNodes[1];
        Assert.Equal("Alice", human.Attributes["name"].Value);
        Assert.Equal("Human", human.Attributes["playerType"].Value);
        // Starting resolves every random setting, so none is left in the scenario XML.
        Assert.DoesNotContain("random", GameConfiguration._mapNode.OuterXml);

        Run("frames 60");
        // Sixty frames are enough for the arena scene to become active.
        Assert.Equal("arena", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TutorialStepsThroughItsScenes()
    {
        EnterProfile("Alice");
        Run("click " + Pages + "MainPage/Buttons/Tutorial");
        Assert.Contains("progressText: 1/3", Screen());
        Run("click " + Pages + "TutorialPage/nextButton");
        Run("click " + Pages + "TutorialPage/nextButton");
        // The tutorial has three scenes. On the last, Next reads Finish tutorial and leads back to
        // the main page.
        Assert.Contains("progressText: 3/3", Screen());
        Assert.Contains("nextButton [button] Finish tutorial", Screen());
        Run("click " + Pages + "TutorialPage/nextButton");
        Assert.Contains("MainPage/Buttons/Tutorial [button]", Screen());
    }

    [Fact]
    public void WindowsBlockInputAndCallBack()
    {
        EnterProfile("Alice");
        int yes = 0, no = 0;
        Modals.Open(YesNoWindow.Create("?", () => yes++, () => no++));
        // An open window raises the input blocker, so the click below leaves the window up instead
        // of navigating.
        Assert.True(Find<Modals>("Canvas/Modals")._inputBlocker.activeSelf);
        Run("click " + Pages + "MainPage/Buttons/NewGame");
        Assert.Contains("yesNoWindowPrefab", Screen());
        Run("click Canvas/Modals/yesNoWindowPrefab/Yes");
        // Yes runs only its own callback, once, then closes the window and drops the blocker.
        Assert.Equal((1, 0), (yes, no));
        Assert.False(Find<Modals>("Canvas/Modals")._inputBlocker.activeSelf);

        Modals.Open(Modal.SimpleHint.Create("hint", Vector2.zero));
        // A simple hint does not hold the screen: the click closes it and the main page buttons
        // remain.
        Run("click " + Pages + "MainPage/Buttons/NewGame");
        Assert.DoesNotContain("hint", Screen());
        Assert.Contains("MainPage/Buttons/NewGame", Screen());
    }
}
