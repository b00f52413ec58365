/*
 * Plays a game through the host and checks saving and loading from the in-game menu and from the
 * main menu. EndTurn, SaveTo and LoadFrom wrap the click sequences, in which a table row acts only
 * on its second tap. Saved points at files in the singleplayer folder. Seen captures the screen
 * together with each hex's visibility and what stands on it. Tests compare Seen taken before a
 * save with Seen taken after the load.
 */
using System.IO;
using System.Linq;
using System.Xml;
using Xunit;

public class SaveTests : GameTest
{
    const string Pages = "Canvas/Menu/pages/";
    const string Menu = "Canvas/worldUI/gameMenu/";
    const string Continue = "click Canvas/Modals/newTurnWindowPrefab/continueButton";

    string Saved(string file) => System.IO.Path.Combine(DataPath, "Singleplayer", file);

    void EndTurn()
    {
        Run("click Canvas/worldUI/endTurn");
        Run("click Canvas/Modals/yesNoWindowPrefab/Yes");
        Run("frames 30");
    }

    /// <summary>Taps a row of a saved games table once or twice.</summary>
    void Tap(string table, int row, int times = 1)
    {
        // One tap selects a row; a second tap on the same row acts on it.
        for (int i = 0; i < times; i++) Run("tap " + table + "/items/#" + row);
    }

    void SaveTo(int slot)
    {
        Run("click Canvas/worldUI/menuButton");
        Tap(Menu + "saveTable", slot, 2);
        Run("click " + Menu + "back");
    }

    void LoadFrom(int slot)
    {
        Run("click Canvas/worldUI/menuButton");
        Run("click " + Menu + "load");
        Tap(Menu + "loadTable", slot, 2);
        Run("frames 60");
    }

    /// <summary>
    /// Player index 1 is Alice; index 0 is the independents, as the autosave's player order shows.
    /// </summary>
    static ArmyController AlicesArmy() => Players()[1].GetArmies()[0];

    /// <summary>The screen without passing titles, and the map as seen: each hex hidden, or what stands on it.</summary>
    string Seen()
    {
        // Index i maps to x = i / 10 and y = i % 10, so i = 23 is (2,3). A hidden hex gives '-';
        // otherwise "+bod" is indexed by 1 for BasedBy plus 2 for OccupiedBy, so a hex with both
        // gives 'd'.
        string hexes = string.Concat(Enumerable.Range(0, 120).Select(i => Hex(i / 10, i % 10).GetComponent<HexagonController>()).Select(h =>
            !h.gameObject.activeSelf ? '-' : "+bod"[(h.BasedBy ? 1 : 0) + (h.OccupiedBy ? 2 : 0)]));
        // Titles fade and the kingdom panel comes back with a turn: neither is the game's state.
        return string.Join("\n", Screen().Split('\n').Where(l => !l.Contains("/title: ") && !l.Contains("/kingdomPanel/"))) + "\n" + hexes;
    }

    [Fact]
    public void EndTurnAutosavesTheWholeGameAsAScenario()
    {
        StartGame();
        EndTurn();
        XmlDocument doc = new XmlDocument();
        doc.Load(Saved("autosave.dat"));
        XmlElement root = doc.DocumentElement;
        Assert.Equal(("scenario", "1", "1"), (root.Name, root.GetAttribute("round"), root.GetAttribute("currentPlayer")));
        // Players are saved in order with the independents first, and each has one army and one
        // town.
        Assert.Equal(new[] { "Independents", "Alice", "电脑玩家 I." }, root.SelectNodes("players/player/@name").Cast<XmlNode>().Select(n => n.Value));
        Assert.All(root.SelectNodes("players/player").Cast<XmlNode>(), p => Assert.Equal((1, 1), (p.SelectNodes("army").Count, p.SelectNodes("town").Count)));
        Assert.Equal("500", root.SelectSingleNode("players/player[@name='Alice']/@gold").Value);
        Assert.Equal("180", root.SelectSingleNode("players/player[3]/army/@rotation").Value);
        // The full 120-hex grid is written, together with the 7 places, the single path and a gold
        // mine.
        Assert.Equal(120, root.SelectNodes("map/grid/hexagon").Count);
        Assert.Equal(7, root.SelectNodes("map/places/place").Count);
        Assert.Equal(1, root.SelectNodes("map/paths/path").Count);
        Assert.NotNull(root.SelectSingleNode("map/resources/mine[@type='GOLD']"));
    }

    [Fact]
    public void TheSecondClickOnASlotSavesThere()
    {
        StartGame();
        Run("click Canvas/worldUI/menuButton");
        Assert.Contains("loadGameItemPrefab/name: Slot 2\n" + Menu + "saveTable/items/loadGameItemPrefab/date: Empty", Screen());
        Tap(Menu + "saveTable", 2);
        // The first tap only selects, so no file exists yet.
        Assert.False(File.Exists(Saved("slot2.dat")));
        Tap(Menu + "saveTable", 2);
        Assert.True(File.Exists(Saved("slot2.dat")));
        Assert.DoesNotContain("Slot 2\n" + Menu + "saveTable/items/loadGameItemPrefab/date: Empty", Screen());

        Tap(Menu + "saveTable", 0, 2);
        // Row 0 is the autosave, which the save table does not write to, even on a second tap.
        Assert.False(File.Exists(Saved("autosave.dat")));
    }

    [Fact]
    public void ALoadedGameLooksAsItWasSaved()
    {
        StartGame();
        EndTurn();
        Run(Continue);
        Run("hex 1 1");
        Run("click Canvas/worldUI/townPanel OnRecruit 0");
        // The hero's army drinks at the well on its way and takes the gold pile; it has looked east.
        Run("hex 2 2");
        Run("hex 4 3");
        Run("hex 4 3");
        Run("frames 40");
        Run("hex 3 1");
        Run("hex 3 1");
        Run("frames 70");
        AlicesArmy().SetField(Hex(9, 2).gameObject);
        AlicesArmy().SetField(Hex(3, 1).gameObject);
        Run("frames 70");
        string seen = Seen();
        // A gold total of 1104 shows the pile was taken before saving.
        Assert.Contains("resourcesPanel/gold: 1104\n", seen);
        SaveTo(1);
        EndTurn();
        Run(Continue);
        // Ending the turn after saving moves the game to day 3, so the load must bring back day 2.
        Assert.Contains("datePanel/text: 天数 3", Screen());

        LoadFrom(1);
        Assert.Contains("Alice的回合. 天数 2.", Screen());
        Run(Continue);
        Run("frames 70");
        // After continuing and the same number of frames, the loaded game shows the same screen
        // and the same hexes as when it was saved.
        Assert.Equal(seen, Seen());
    }

    [Fact]
    public void TheMainMenuLoadsAFilledRowOnly()
    {
        StartGame();
        EndTurn();
        Run(Continue);
        Run("click Canvas/worldUI/menuButton");
        Run("click " + Menu + "quit");
        Run("frames 2");
        Run("click " + Pages + "MainPage/Buttons/LoadGame");
        Run("click " + Pages + "LoadGameMenuPage/Buttons/Singleplayer");
        string table = Pages + "LoadGamePage/table";
        // Four slots are still empty, and the autosave row is filled.
        Assert.Equal(4, Screen().Split('\n').Count(l => l.EndsWith("date: Empty")));
        Assert.DoesNotContain("Autosave\n" + table + "/items/loadGameItemPrefab/date: Empty", Screen());

        Tap(table, 3, 2);
        // Tapping an empty row twice leaves Next disabled.
        Assert.Contains("LoadGamePage/nextButton [button, disabled]", Screen());
        Tap(table, 0);
        Run("click " + Pages + "LoadGamePage/nextButton");
        Run("frames 60");
        // Row 0 loads the autosave, which announces Alice's turn on day 1.
        Assert.Contains("Alice的回合. 天数 1.", Screen());
    }

    [Fact]
    public void ASaveResumesWithItsPlayerNotTheFirst()
    {
        StartGame("LocalMultiplayer");
        EndTurn();
        Run(Continue);
        EndTurn();
        Run(Continue);
        LoadFrom(0);
        // After both players have ended a turn, the autosave resumes on player II's turn, not
        // player I's.
        Assert.Contains("mainText: 玩家 II.的回合. 天数 1.", Screen());
    }

    [Fact]
    public void AReloadedGameSavesTheSameFile()
    {
        StartGame();
        // Owned places, a hero's artifact and a town upgrade underway: what the screen hardly shows.
        foreach ((int x, int y) in new[] { (4, 3), (0, 6), (5, 2) })
            AlicesArmy().SetField(Hex(x, y).gameObject);
        ((HeroStats)AlicesArmy().GetHero()).AddArtifact(ConfigStatsProvider.GetArtifact("Elven Bow"));
        Run("hex 1 1");
        Run("click Canvas/worldUI/townPanel/upgrade/button");
        Run("click Canvas/Modals/townUpgradeModal/buttonUpgrade");
        SaveTo(1);
        LoadFrom(1);
        Run(Continue);
        SaveTo(2);
        string saved = File.ReadAllText(Saved("slot1.dat"));
        Assert.Contains("<owned x=\"5\" y=\"2\" />", saved);
        Assert.Contains("<artifact>Elven Bow</artifact>", saved);
        Assert.Contains("<construction name=\"Town\" daysLeft=\"3\" />", saved);
        // Loading slot 1 and saving it to slot 2 must give an identical file, so ownership,
        // artifacts and constructions survive a reload.
        Assert.Equal(saved, File.ReadAllText(Saved("slot2.dat")));
    }
}
