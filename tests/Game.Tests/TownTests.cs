/*
 * These tests drive the game through scripted commands ("hex x y", "click path", "frames n") and
 * then read either the text dump from Screen() or the controllers' own state. They cover a town
 * panel opening and closing, upgrades and their cost and duration, migration of a taken town,
 * recruiting, daily income, capture and a hero's revival. Each test starts from StartGame on the
 * same map, where Alice's town stands at (1,1) and the computer's town at (10,8). The helpers
 * advance whole turns and find players by their order under Players and towns by hex coordinates.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TownTests : GameTest
{
    /// <summary>
    /// These path prefixes serve both as click targets and as the start of the expected lines in
    /// Screen().
    /// </summary>
    const string Panel = "Canvas/worldUI/townPanel/";
    const string Upgrade = "Canvas/Modals/townUpgradeModal/";
    const string Migrate = "Canvas/Modals/townMigrateModal/";

    /// <summary>Ends Alice's turn, and opens her next one.</summary>
    void EndTurn()
    {
        Run("click Canvas/worldUI/endTurn");
        // The confirmation appears only in some states, so it is answered only when the dump shows
        // it. Tests that move Alice's army can then share this helper with tests that don't.
        if (Screen().Contains("yesNoWindowPrefab")) Run("click Canvas/Modals/yesNoWindowPrefab/Yes");
        // The frames let the turn pass through the other players before the new-turn window can be
        // dismissed.
        Run("frames 30");
        Run("click Canvas/Modals/newTurnWindowPrefab/continueButton");
    }

    /// <summary>
    /// The children of Players are ordered independents, Alice, then the computer, so Alice is
    /// index 1 and the computer is index 2.
    /// </summary>
    static PlayerController Alice { get { return Find<GameController>("arena").Players.transform.GetChild(1).GetComponent<PlayerController>(); } }
    static PlayerController Computer { get { return Find<GameController>("arena").Players.transform.GetChild(2).GetComponent<PlayerController>(); } }

    static TownController Town(int x, int y)
    {
        // The town is reached through whatever is based on the hex.
        return Hex(x, y).BasedBy.GetComponent<TownController>();
    }

    static bool Flashes(string path)
    {
        // A refused purchase is detected by the insufficient-resources effect object existing
        // under the given path.
        return Find<FX.InsufficientResourcesEffect>(path) != null;
    }

    [Fact]
    public void AClickOpensAnOwnTownAndTheNextClosesItButAForeignTownStaysShut()
    {
        StartGame();
        Run("hex 1 1");
        string screen = Screen();
        Assert.Contains(Panel + "upgrade/button [button] 升级到 Town", screen);
        // The kingdom panel stays hidden while a town panel is open.
        Assert.DoesNotContain("kingdomPanel", screen);
        Run("hex 1 1");
        Assert.DoesNotContain("townPanel", Screen());

        // Alice's army stands by the computer's town, then in her own as its garrison.
        ArmyController army = Alice.GetArmies()[0];
        // From (9,8) Alice's army can see the computer's town at (10,8), so a click there is not
        // lost to fog. The panel still stays shut because the town is foreign.
        army.SetField(Hex(9, 8).gameObject);
        Assert.True(Hex(10, 8).IsVisible(Alice));
        Run("hex 10 8");
        Assert.DoesNotContain("townPanel", Screen());

        army.SetField(Hex(1, 1).gameObject);
        Run("hex 1 1");
        Assert.Contains(Panel + "name", Screen());
        // When Alice's own town holds her army, a click both opens the panel and selects that
        // army.
        Assert.Equal(army, Find<WorldUIController>("Canvas/worldUI").SelectedUnit());
        Run("hex 1 1");
        Assert.DoesNotContain("townPanel", Screen());
    }

    [Fact]
    public void AnUpgradeIsPaidAndBuiltAfterItsDaysWithItsEffects()
    {
        StartGame();
        Run("hex 1 1");
        Assert.Contains(Panel + "upgrade/price: 400", Screen());
        // Gold drops from 500 to 300, below the 400 price, so the first confirm must fail.
        Alice.AddGold(-200);
        Run("click " + Panel + "upgrade/button");
        string screen = Screen();
        Assert.Contains(Upgrade + "mainText: 升级 Village 到 Town", screen);
        Assert.Contains(Upgrade + "turns: 3", screen);
        // The swordsman comes with the Town, and its four effects are listed.
        Assert.Equal(new[] { true, false, false }, Host.Find(Upgrade + "unitSlots").transform.Cast<Transform>().Select(t => t.gameObject.activeSelf));
        Assert.Equal(4, Host.Find(Upgrade + "improvementsSlots").transform.childCount);

        Run("click " + Upgrade + "buttonUpgrade");
        Assert.True(Flashes(Upgrade + "price"));
        Alice.AddGold(200);
        Run("click " + Upgrade + "buttonUpgrade");
        screen = Screen();
        Assert.DoesNotContain(Upgrade, screen);
        // After the purchase gold is 500 − 400 = 100, and the modal has closed.
        Assert.Contains("resourcesPanel/gold: 100\n", screen);
        Assert.Contains(Panel + "upgrade/days: 3 天", screen);

        Run("hex 1 1");
        EndTurn();
        EndTurn();
        // The construction counts down once per turn. After two turns the town is still a Village,
        // and after the third it becomes a Town.
        Assert.Equal(TownController.Status.Village, Town(1, 1).GetStatus());
        EndTurn();
        Assert.Equal(TownController.Status.Town, Town(1, 1).GetStatus());
        Assert.Contains("Canvas/title: 你学习了 Dispel 法术.", Screen());
        Run("hex 1 1");
        screen = Screen();
        Assert.Contains(Panel + "upgrade/button [button] 升级到 Capitol", screen);
        Assert.Contains(Panel + "units/unitPrefab [button] Elf archer 30 3/3", screen);
        Assert.Contains(Panel + "units/unitPrefab [button] Elf swordsman 60 2/2", screen);
        // Once upgraded, the town raises Alice's base income to 250 gold and 3 mana.
        Assert.Equal((250, 3), (Alice.IncomeBase(ResourceType.GOLD), Alice.IncomeBase(ResourceType.MANA)));
    }

    [Fact]
    public void ACapitolShowsTheTopReachedAndOffersNoUpgrade()
    {
        StartGame();
        Town(1, 1).Upgrade();
        Town(1, 1).Upgrade();
        // The status is checked through its successor, and from this state the panel must report
        // the top level reached.
        Assert.Equal(TownController.Status.Capitol, Town(1, 1).GetStatus().Next());
        Run("hex 1 1");
        Run("click " + Panel + "upgrade/button");
        string screen = Screen();
        Assert.Contains(Panel + "upgrade/button [button] 已经满级", screen);
        Assert.DoesNotContain(Panel + "upgrade/price", screen);
        Assert.DoesNotContain(Upgrade, screen);
    }

    [Fact]
    public void AMigrationGivesATakenTownItsOwnersFactionAfterItsDays()
    {
        StartGame();
        Run("hex 1 1");
        // Alice's founding town already has her faction, so it offers no migration.
        Assert.DoesNotContain(Panel + "migrate", Screen());
        Run("hex 1 1");
        // The computer's army leaves its town, and placing Alice's army on (10,8) hands the town
        // to her.
        Computer.GetArmies()[0].SetField(Hex(6, 9).gameObject);
        Alice.GetArmies()[0].SetField(Hex(10, 8).gameObject);
        Town(10, 8).Upgrade();
        Run("hex 10 8");
        // The taken town still produces undead units.
        Assert.Contains(Panel + "units/unitPrefab [button] Skeleton archer 25 3/3", Screen());
        Run("click " + Panel + "migrate/button");
        string screen = Screen();
        Assert.Contains(" to Elves", screen);
        Assert.Contains(Migrate + "price: 500", screen);
        Assert.Contains(Migrate + "turns: 3", screen);

        // Gold falls one short of the 500 price. Restoring that one gold lets the migration go
        // through, which leaves exactly 0.
        Alice.AddGold(-1);
        Run("click " + Migrate + "button");
        Assert.True(Flashes(Migrate + "price"));
        Alice.AddGold(1);
        Run("click " + Migrate + "button");
        Assert.Contains("resourcesPanel/gold: 0\n", Screen());
        Run("click " + Panel + "migrate/button");
        // A second construction on the same town is refused with a hint, and no modal opens.
        Assert.Contains("simpleHintPrefab/mainText: Another construction is in progress.", Screen());
        Assert.DoesNotContain(Migrate, Screen());

        // A click beside the hint shuts it; one on the garrison's hex, the panel.
        Run("click Canvas/worldUI/menuButton");
        Run("hex 10 8");
        EndTurn();
        EndTurn();
        EndTurn();
        // After three turns the town's faction becomes Alice's elves.
        Assert.Equal("elves", Town(10, 8).GetFaction().GetName());
        // The first click drops the garrison's selection kept from the last turn.
        Run("hex 10 8");
        Run("hex 10 8");
        screen = Screen();
        // The town's upgrade still adds to the production of its new units.
        Assert.Contains(Panel + "units/unitPrefab [button] Elf archer 30 3/3", screen);
        Assert.DoesNotContain(Panel + "migrate", screen);
    }

    [Fact]
    public void RecruitsArePaidJoinTheGarrisonAndProductionRefillsEachRound()
    {
        StartGame();
        Run("hex 1 1");
        // The town had no garrison, so recruiting creates one owned by Alice.
        Run("click " + Panel + "units/#0");
        ArmyController garrison = Town(1, 1).GetArmy();
        Assert.Equal(Alice, garrison.GetOwner());
        // A Village produces 2 archers, and one has now been taken.
        Assert.Contains(Panel + "units/unitPrefab [button] Elf archer 30 1/2", Screen());
        Run("click " + Panel + "units/#0");
        Assert.Equal(2, garrison.GetMainUnit().GetCount());
        // No production left, then a swordsman above the Village.
        Run("click " + Panel + "units/#0");
        Run("click " + Panel + "units/#1");
        Assert.Contains("resourcesPanel/gold: 440\n", Screen());
        Assert.Equal(2, garrison.GetMainUnit().GetCount());

        EndTurn();
        Assert.DoesNotContain("townPanel", Screen());
        Run("hex 1 1");
        Run("hex 1 1");
        // Production refills to 2/2 at Alice's next turn.
        Assert.Contains(Panel + "units/unitPrefab [button] Elf archer 30 2/2", Screen());
        // This sets gold to exactly 29, one below the archer's price of 30.
        Alice.AddGold(-Alice.GetGold() + 29);
        Run("click " + Panel + "units/#0");
        Assert.True(Flashes(Panel + "units/#0/price"));
        Alice.AddGold(100);
        // A full garrison without archers takes none.
        garrison.SetUnits(new[] { "Ranger", "Warden", "Swordsman", "Treant" }.Select(n => UnitStats.Create("elves", n))
            .Concat(new[] { "Necromancer", "Wraith" }.Select(n => UnitStats.Create("undead", n))).ToList());
        Run("click " + Panel + "units/#0");
        // The six-unit garrison refuses the archer, so gold stays at 29 + 100 = 129.
        Assert.Equal(129, Alice.GetGold());
    }

    [Fact]
    public void TownsWindmillsAndIncomePassivesAddToTheDailyIncome()
    {
        StartGame();
        ArmyController army = Alice.GetArmies()[0];
        // The warden collects 5 gold a town and 1 mana a day.
        army.AddUnit(UnitStats.Create("elves", "Warden"));
        army.SetField(Hex(0, 6).gameObject);
        Run("click Canvas/worldUI/resourcesPanel/goldButton");
        Run("click Canvas/worldUI/resourcesPanel/manaButton");
        string screen = Screen();
        // The gold sum is 172 from towns minus 11 for armies, which gives +161.
        Assert.Contains("goldIncomeObject/towns/value: 172", screen);
        Assert.Contains("goldIncomeObject/armies/value: -11", screen);
        Assert.Contains("goldIncomeObject/sum: +161", screen);
        Assert.Contains("manaIncomeObject/towns/value: 1", screen);
        EndTurn();
        screen = Screen();
        // Gold after the turn is the starting 500 plus the +161 daily sum.
        Assert.Contains("resourcesPanel/gold: 661\n", screen);
        Assert.Contains("resourcesPanel/mana: 12\n", screen);
    }

    [Fact]
    public void AnArmyTakesAForeignTownAndTheOldOwnerIsTold()
    {
        StartGame();
        Computer.GetArmies()[0].SetField(Hex(6, 9).gameObject);
        Alice.GetArmies()[0].SetField(Hex(9, 8).gameObject);
        Run("hex 9 8");
        // The army is selected first, and two clicks on the town hex send it there. The frames let
        // the march finish.
        Run("hex 10 8");
        Run("hex 10 8");
        Run("frames 40");
        TownController town = Town(10, 8);
        Assert.Equal(Alice, town.GetOwner());
        Assert.Equal("undead", town.GetFaction().GetName());
        // Capture hands Alice the surrounding domain and extends her sight.
        Assert.Equal(Alice, Hex(11, 9).GetDomainOwner());
        Assert.True(Hex(10, 3).IsVisible(Alice));
        Assert.Contains("Canvas/title: 你学习了 Weakness 法术.", Screen());
        // The computer has no towns left but still has its army, so no victory is declared.
        Assert.Equal(0, Computer.GetTownsCount());
        Assert.DoesNotContain("victoryWindowPrefab", Screen());

        // A settlement takes on its new owner's faction.
        Assert.Equal("neutral", Town(9, 1).GetFaction().GetName());
        Alice.GetArmies()[0].SetField(Hex(9, 1).gameObject);
        Assert.Equal("elves", Town(9, 1).GetFaction().GetName());

        Computer.GetArmies()[0].SetField(Hex(1, 1).gameObject);
        Run("frames 1");
        // Standing on Alice's town is enough for the computer to take it within one frame.
        Assert.Equal(Computer, Town(1, 1).GetOwner());
        Assert.Contains("/title: 电脑玩家 I. took " + Town(1, 1).GetName() + ".", Screen());
    }

    [Fact]
    public void CancellingAConstructionPaysBackTheDaysLeft()
    {
        StartGame();
        Run("hex 1 1");
        Run("click " + Panel + "upgrade/button");
        Run("click " + Upgrade + "buttonUpgrade");
        Run("hex 1 1");
        EndTurn();
        Run("hex 1 1");
        Assert.Contains(Panel + "upgrade/days: 2 天", Screen());
        // Gold is 500 − 400 + 134 income = 234.
        Assert.Contains("resourcesPanel/gold: 234\n", Screen());
        Run("click " + Panel + "cancelButton");
        string screen = Screen();
        // The refund of 266 matches 400 × 2/3 for the two of three days left, rounded down, which
        // brings gold back to 500.
        Assert.Contains("resourcesPanel/gold: 500\n", screen);
        Assert.Contains(Panel + "upgrade/price: 400", screen);
        Assert.DoesNotContain(Panel + "cancelButton", screen);
        Assert.False(Town(1, 1).IsUnderConstruction());
    }

    [Fact]
    public void ADeadHeroIsRaisedInItsOwnersTownAtTheNextTurn()
    {
        StartGame();
        ArmyController army = Alice.GetArmies()[0];
        HeroStats hero = (HeroStats)army.GetUnit(2);
        hero.Damage(1000);
        // The hero is removed from the army, leaving Alice's town with no garrison.
        army.RemoveDeadUnits();
        Assert.Null(Town(1, 1).GetArmy());
        EndTurn();
        Assert.Equal(hero, Town(1, 1).GetArmy().GetMainUnit());
        // The hero comes back as the town garrison's main unit, alone and at full lives.
        Assert.Equal((1, hero.GetMaxLives()), (hero.GetCount(), hero.GetLives()));
    }
}
