using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests : GameTest
{
    const string Window = "Canvas/Modals/battleWindowPrefab/";

    void StartGame()
    {
        Run("click Canvas/Menu/pages/MainPage/Buttons/NewGame");
        Run("click Canvas/Menu/pages/NewGamePage/Buttons/Singleplayer");
        Run("click Canvas/Menu/pages/SelectScenarioPage/nextButton");
        Run("click Canvas/Menu/pages/SetupScenarioPage/nextButton");
        Run("frames 60");
        Run("click Canvas/Modals/newTurnWindowPrefab/continueButton");
    }

    /// <summary>Alice's army walks at the Independents, who guard the hexes around them.</summary>
    void MeetIndependents()
    {
        Run("hex 2 2");
        Run("hex 4 6");
        Run("hex 4 6");
        Run("frames 60");
    }

    static PlayerController Player(int index)
    {
        return Find<GameController>("arena").Players.transform.GetChild(index).GetComponent<PlayerController>();
    }

    static ArmyController Army(int player)
    {
        return Player(player).GetArmies()[0];
    }

    static GameObject Hex(int x, int y)
    {
        return Find<WorldMapController>("arena/worldMap").GetHexagonObject(x, y);
    }

    static (int, int) At(ArmyController army)
    {
        int2 c = army.Hex.GetCoords();
        return (c.x, c.y);
    }

    [Fact]
    public void AnArmyNextToTheIndependentsMeetsThem()
    {
        StartGame();
        ArmyController independents = Army(0);
        MeetIndependents();
        Assert.Equal((3, 5), At(Army(1)));
        Assert.Contains(Window + "mainText: Alice vs Independents", Screen());
        Assert.Equal(6, independents.GetUnit(2).GetLastBattleCount());
        Assert.Equal(8, Army(1).GetUnit(1).GetLastBattleCount());
    }

    [Fact]
    public void TheBattleWindowLetsTheAttackerRetreatAndShowsAHumanDefenderItsArmy()
    {
        StartGame();
        MeetIndependents();
        Run("click " + Window + "retreatButton");
        Assert.DoesNotContain("battleWindowPrefab", Screen());
        Assert.Equal((3, 4), At(Army(1)));

        // The computer's army steps on Alice's, on a turn where she has nothing selected.
        Find<WorldUIController>("Canvas/worldUI").SelectUnit(null);
        Run("frames 1");
        Assert.DoesNotContain("armyPanel", Screen());
        Army(2).SetField(Hex(3, 4));
        Run("frames 10");
        string screen = Screen();
        Assert.Contains(Window + "mainText: 电脑玩家 I. vs Alice", screen);
        Assert.DoesNotContain("retreatButton", screen);
        Assert.Contains("Canvas/worldUI/armyPanel/adapter/slot3/unitPrefab/count: 4", screen);
    }

    /// <summary>The computer's army waits at (10, 7) or in its town (10, 8); Alice's army attacks from (9, 8).</summary>
    void AttackTheComputer(int y)
    {
        Army(2).SetField(Hex(10, y));
        Army(1).SetField(Hex(9, 8));
        Run("hex 9 8");
        Run("hex 10 " + y);
        Run("hex 10 " + y);
        Run("frames 40");
    }

    [Fact]
    public void AutoResolveAtATownLetsItsGateTakeTheAttackersBlows()
    {
        StartGame();
        AttackTheComputer(8);
        Assert.Contains(Window + "chance: 71%", Screen());
        Run("click " + Window + "autoButton");
        Run("frames 1");
        Assert.Empty(Player(1).GetArmies());
        Assert.Equal(7, Army(2).GetUnit(1).GetCount());
        Assert.Equal(0, Player(1).GetMana());
        Assert.DoesNotContain("rewardModalPrefab", Screen());

        // The fallen hero comes back in Alice's town on her next turn.
        Run("click Canvas/worldUI/endTurn");
        Run("frames 30");
        Assert.Equal((1, 1), At(Army(1)));
        Assert.Equal("Ranger", Army(1).GetHero().Name);
    }

    [Fact]
    public void TwoComputerPlayersFightWithoutAWindow()
    {
        StartGame();
        Army(2).SetField(Hex(4, 6));
        Run("frames 1");
        Assert.DoesNotContain("battleWindowPrefab", Screen());
        Assert.Empty(Player(0).GetArmies());
        Assert.Equal(600, Player(2).GetGold());
    }

    [Fact]
    public void TheWinnerTakesTheRewardAndItsHeroLevelsUp()
    {
        StartGame();
        HeroStats hero = (HeroStats)Army(1).GetHero();
        hero.AddExperience(90);
        MeetIndependents();
        Run("click " + Window + "autoButton");
        Run("frames 1");
        string screen = Screen();
        Assert.Contains("rewardModalPrefab/gold: 100", screen);
        Assert.Contains("rewardModalPrefab/experienceRow/experience: 50", screen);
        Assert.Contains("levelUpWindowPrefab/text: Level 2", screen);
        Assert.Equal(600, Player(1).GetGold());
        Assert.Equal(140, hero.GetExperience());
        Assert.Empty(Player(0).GetArmies());
        Assert.All(Army(1).GetUnits().Where(u => u != null), u => Assert.False(u._desc.IsDead()));
        Assert.Equal(4, Army(1).GetUnit(1).GetCount());
    }

    [Fact]
    public void AWinnerWithoutAHeroGetsNoExperience()
    {
        StartGame();
        Army(1).RemoveUnit(2);
        MeetIndependents();
        Run("click " + Window + "autoButton");
        Assert.Contains("rewardModalPrefab/gold: 100", Screen());
        Assert.DoesNotContain("experience", Screen());
    }

    [Fact]
    public void AnAttackerThatWinsAtATownTakesIt()
    {
        StartGame();
        Army(2).RemoveUnit(1);
        Army(2).RemoveUnit(3);
        AttackTheComputer(8);
        Run("click " + Window + "autoButton");
        Run("frames 1");
        Assert.Equal(Player(1), Find<WorldMapController>("arena/worldMap").GetHex(10, 8).BasedBy.GetComponent<OwnedObjectController>().GetOwner());
        Assert.Empty(Player(2).GetArmies());
    }

    [Fact]
    public void TheRuinsGarrisonBattleEndsWithTheRewardAndTheRuinsExplored()
    {
        StartGame();
        Army(1).SetField(Hex(1, 5));
        Run("click Canvas/Modals/explorationWindowPrefab/continueButton");
        Assert.Contains("Canvas/battleUI/endTurn", Screen());
        // The garrison falls (the battle itself is played in the tactical battle's tests).
        foreach (Transform unit in Player(0)._battleUnits)
            unit.GetComponent<BattleUnitController>().GetUnitStats().Damage(100);
        Run("frames 2");
        string screen = Screen();
        Assert.Contains("rewardModalPrefab/gold: 580", screen);
        Assert.Contains("rewardModalPrefab/slots/artifactItemPrefab", screen);
        Assert.Single(((HeroStats)Army(1).GetHero()).GetArtifacts());
        Run("click Canvas/Modals/rewardModalPrefab/closeButton");
        Run("hex 1 5");
        Run("hex 1 5");
        Assert.Contains("Canvas/title: 你来晚了，这个地方已经被探索过了.", Screen());
    }
}
