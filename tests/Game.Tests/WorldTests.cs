/*
 * These tests cover the game-wide flow: the starting players and screens, the end-of-turn
 * confirmation followed by night and an autosave, income paid each round, the demo ending after
 * round ten, fog of war, and victory on the last enemy town. The local EndTurn always answers Yes
 * and leaves the new-turn window open, so callers dismiss it themselves.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests : GameTest
{
    const string NewTurn = "Canvas/Modals/newTurnWindowPrefab/";

    void EndTurn()
    {
        Run("click Canvas/worldUI/endTurn");
        // Yes is clicked unconditionally, which fits these tests because Alice's army goes unused.
        Run("click Canvas/Modals/yesNoWindowPrefab/Yes");
        Run("frames 30");
    }

    [Fact]
    public void StartShowsTheScenarioAndTheFirstHumansTurn()
    {
        StartGame(closeWindow: false);
        // The computer player runs on the same controller type as the independents.
        Assert.Equal(new[] { "Independents:IndependentsController", "Alice:HumanPlayer", "电脑玩家 I.:IndependentsController" },
                     Players().Select(p => p.name + ":" + p.GetType().Name));
        Assert.All(Players(), p => Assert.Equal((1, 1), (p.GetArmies().Count, p.GetTowns().Count)));
        Assert.Contains(NewTurn + "mainText: Alice的回合. 天数 1.", Screen());
        // The resources and kingdom panels appear only after the new-turn window is dismissed.
        Assert.DoesNotContain("resourcesPanel", Screen());
        Assert.DoesNotContain("kingdomPanel", Screen());

        Run("click " + NewTurn + "continueButton");
        string screen = Screen();
        Assert.Contains("kingdomPanel/armies/armyPrefab [button]", screen);
        Assert.Contains("resourcesPanel/gold: 500\n", screen);
        Assert.Contains("resourcesPanel/spellPower: I.", screen);
        Assert.Contains("Canvas/title: 你学习了", screen);
        Run("click Canvas/worldUI/resourcesPanel/goldButton");
        Run("click Canvas/worldUI/resourcesPanel/manaButton");
        Assert.Contains("goldIncomeObject/sum: +134", Screen());
        Assert.Contains("manaIncomeObject/towns/value: 1", Screen());
    }

    [Fact]
    public void EndTurnAsksAboutAnUnusedArmyThenPassesTheTurnAtNight()
    {
        StartGame();
        Run("click Canvas/worldUI/endTurn");
        Assert.Contains("还有未操作的单位，你想结束这回合吗?", Screen());
        Run("click Canvas/Modals/yesNoWindowPrefab/No");
        // Answering No keeps the turn and selects the unused army.
        Assert.Equal(Players()[1].GetArmies()[0], Find<WorldUIController>("Canvas/worldUI").SelectedUnit());

        Run("click Canvas/worldUI/endTurn");
        Run("click Canvas/Modals/yesNoWindowPrefab/Yes");
        string autosave = System.IO.Path.Combine(DataPath, "Singleplayer", "autosave.dat");
        // Night starts at once, but the autosave is written only after some frames have passed.
        Assert.True(DayTimeController.IsNight());
        Assert.DoesNotContain("kingdomPanel", Screen());
        Assert.False(File.Exists(autosave));
        Run("frames 20");
        Assert.True(File.Exists(autosave));
        Assert.Contains(NewTurn + "mainText: Alice的回合. 天数 2.", Screen());
    }

    [Fact]
    public void RoundsPayIncomeAndTheDemoEndsAfterRoundTen()
    {
        StartGame();
        EndTurn();
        Assert.Contains("datePanel/text: 天数 2", Screen());
        // One round pays 500 + 134 = 634.
        Assert.Contains("resourcesPanel/gold: 634\n", Screen());
        // The loop plays rounds 2 through 10, so the next continue opens day 11 and the scenario
        // ends.
        for (int round = 2; round <= 10; round++)
        {
            Run("click " + NewTurn + "continueButton");
            EndTurn();
        }
        Run("click " + NewTurn + "continueButton");
        Assert.Contains("eventWindowPrefab/mainText: Scenario End", Screen());
        Run("click Canvas/Modals/eventWindowPrefab/continueButton");
        Run("frames 2");
        Assert.Contains("MainPage/Buttons/NewGame [button]", Screen());
    }

    [Fact]
    public void FogFollowsTheArmiesAndHidesClicks()
    {
        StartGame();
        // Clicks on hexes hidden by fog open nothing.
        Assert.False(Hex(9, 7).IsVisible(Players()[1]));
        Run("hex 9 7");
        Assert.DoesNotContain("Canvas/Modals/", Screen());
        Run("hex 9 7 1");
        Assert.DoesNotContain("Canvas/Modals/", Screen());
        Run("hex 5 8 1");
        Assert.DoesNotContain("Canvas/Modals/", Screen());
        Run("hex 4 6");
        Assert.Contains("armyPropertyWindowPrefab/mainText: Independents", Screen());
        Run("click Canvas/Modals/armyPropertyWindowPrefab/closeButton");

        // The hex at (2,8) stays inactive until the army's move to (3,4) reveals it.
        Assert.False(Hex(2, 8).gameObject.activeSelf);
        Run("hex 2 2");
        Run("hex 3 4");
        Run("hex 3 4");
        Run("frames 40");
        Assert.True(Hex(2, 8).gameObject.activeSelf);
        // The march also gives Alice the domain around (1,2).
        Assert.Equal(Players()[1], Hex(1, 2).GetDomainOwner());
    }

    [Fact]
    public void TakingTheLastEnemyTownWins()
    {
        StartGame();
        // The computer's army lost a battle, and Alice's army stands by its town.
        Players()[2].GetArmies()[0].Destroy();
        Players()[1].GetArmies()[0].SetField(Hex(9, 8).gameObject);
        Run("frames 1");
        Assert.DoesNotContain("victoryWindowPrefab", Screen());

        Run("hex 9 8");
        Run("hex 10 8");
        Run("hex 10 8");
        Run("frames 40");
        Assert.Contains("victoryWindowPrefab/mainText: Congratulation Alice, /  you won the game.", Screen());
        Run("click Canvas/Modals/victoryWindowPrefab/continueButton");
        Run("frames 2");
        Assert.Contains("MainPage/Buttons/NewGame [button]", Screen());
    }
}
