/*
 * Exercises Alice's army on the world map: selecting it, walking paths, terrain and move limits,
 * leaving stacks behind, joining armies, meeting enemies, and the places on the map such as the
 * well, the black market, ships, portals, ruins, treasure, mines and triggers. Put teleports the
 * army and makes sure it is selected, while Move clicks a target twice and lets frames pass so the
 * walk can finish. At turns a hex, or anything standing on one, into an "x,y" string. NewArmy adds
 * extra armies for Alice, and the assertions read screen text, the army's position and moves, and
 * the players' gold.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ArmyTests : GameTest
{
    const string Modals = "Canvas/Modals/";

    static PlayerController Alice()
    {
        // Index 1 is the human player, Alice. Index 0 owns the ruins' garrison and the armies that
        // triggers summon.
        return Players()[1];
    }

    static ArmyController Army()
    {
        // After a stack is left behind, it becomes her second army, so index 0 still names the
        // army that walked.
        return Alice().GetArmies()[0];
    }

    static string At(Component c)
    {
        // A hex carries a HexagonController itself; an army or other map object carries a
        // GameObjectController whose Hex is used instead. Alice's army at the start, for example,
        // gives "2,2".
        HexagonController hex = c.GetComponent<HexagonController>() ?? c.GetComponent<GameObjectController>().Hex;
        return hex.GetX() + "," + hex.GetY();
    }

    /// <summary>Puts Alice's army on a hex, without visiting it, and selects it.</summary>
    void Put(int x, int y)
    {
        Army().SetField(Hex(x, y).gameObject, true);
        // The click happens only when the army is not already selected, because a click on the
        // selected army's own hex deselects it.
        if (Find<WorldUIController>("Canvas/worldUI").SelectedUnit() != Army()) Run($"hex {x} {y}");
    }

    /// <summary>The first click shows the path, the second walks it.</summary>
    void Move(int x, int y)
    {
        Run($"hex {x} {y}");
        Run($"hex {x} {y}");
        // The walk takes a few frames per hex (4 frames reach the first hex and 10 more reach the
        // second), so 40 frames cover short paths.
        Run("frames 40");
    }

    static ArmyController NewArmy(int x, int y, params string[] units)
    {
        // Each "race/Kind" string, such as "elves/Swordsman", is split at '/' into the first two
        // arguments of UnitStats.Create.
        List<UnitStats> stats = units.Select(u => UnitStats.Create(u.Split('/')[0], u.Split('/')[1], 1)).ToList();
        return ArmyController.CreateNew(stats, Hex(x, y), Alice());
    }

    /// <summary>
    /// Six different kinds fill an army, so no stack of another kind can join it.
    /// </summary>
    static readonly string[] SixKinds = { "elves/Swordsman", "elves/Treant", "undead/SkeletonArcher", "undead/Necromancer", "undead/Wraith", "neutral/SkeletonWarrior" };

    [Fact]
    public void AClickSelectsTheHumansArmyAndOnlyShowsAComputersOne()
    {
        StartGame();
        // The cursor marks the selection by being re-parented under the selected army.
        GameObject cursor = Find<WorldUIController>("Canvas/worldUI")._armySelectionCursor;
        Run("hex 2 2");
        Assert.Equal(Army().transform, cursor.transform.parent);
        Assert.Contains("armyPanel/adapter/slot1/unitPrefab/count: 8", Screen());
        // A second click on the selected army's hex hides the cursor and closes the panel.
        Run("hex 2 2");
        Assert.False(cursor.activeSelf);
        Assert.DoesNotContain("armyPanel", Screen());

        Army().SetField(Hex(8, 7).gameObject, true);
        // Clicking an army that is not Alice's only opens its property window and leaves nothing
        // selected.
        Run("hex 9 7");
        Assert.Contains("armyPropertyWindowPrefab/mainText: 电脑玩家 I.", Screen());
        Assert.Null(Find<WorldUIController>("Canvas/worldUI").SelectedUnit());
    }

    [Fact]
    public void TheSecondClickWalksThePathHexByHexAndPinsMarkEachTurnsEnd()
    {
        StartGame();
        Run("hex 2 2");
        Run("hex 4 2");
        // The planned path includes the start hex, so a two-step walk has three entries.
        Assert.Equal(new[] { "2,2", "3,2", "4,2" }, Army().SelectedPath._path.Select(h => At(h.transform)));
        Run("hex 4 2");
        Run("frames 4");
        // Each hex walked costs one move: 4 moves drop to 3 after the first step and to 2 at the
        // end, and the finished walk clears the path.
        Assert.Equal(("3,2", 3), (At(Army()), Army().Moves));
        Run("frames 10");
        Assert.Equal(("4,2", 2), (At(Army()), Army().Moves));
        Assert.Null(Army().SelectedPath);

        // Two moves left: the first turn ends at (5,1), the path at (6,1) a turn later.
        Run("hex 6 1");
        // Each pin's sprite name is the number of the turn on which the walk reaches that hex.
        Assert.Equal("1", Hex(5, 1).GetComponentInChildren<WoodenPinController>()._sprite.sprite.name);
        Assert.Equal("2", Hex(6, 1).GetComponentInChildren<WoodenPinController>()._sprite.sprite.name);
    }

    [Fact]
    public void TheArmyStaysOffWaterWithoutAShipAndWhenItHasNoMoves()
    {
        StartGame();
        Put(6, 3);
        // Water at 7 3 refuses the walk, so the army stays put with all 4 moves.
        Move(7, 3);
        Assert.Equal(("6,3", 4), (At(Army()), Army().Moves));
        // With all 4 moves spent, even a land step to 5 3 is refused.
        Army().Exhaust(4);
        Move(5, 3);
        Assert.Equal("6,3", At(Army()));
    }

    [Fact]
    public void StacksLeftInactiveStayBehindAndRejoinWhenTheArmyStepsOnThem()
    {
        StartGame();
        Run("hex 2 2");
        // The tapped Swordsman stack becomes inactive, so the walk leaves it behind as a separate
        // army.
        Run("tap Canvas/worldUI/armyPanel/adapter/slot3/unitPrefab");
        Move(2, 3);
        ArmyController behind = Alice().GetArmies()[1];
        Assert.Equal(("2,3", "2,2", "Swordsman"), (At(Army()), At(behind), behind.GetUnit(3).Name));
        Assert.Null(Army().GetUnit(3));

        // Stepping back onto the stack left behind merges the two; the stack's army survives and
        // holds all three stacks.
        Move(2, 2);
        Assert.Equal(behind, Alice().GetArmies().Single());
        Assert.Equal(3, behind.GetUnitsCount());
    }

    [Fact]
    public void AnArmyWithTooManyKindsCantBeJoinedAndAKindItHasMergesBeforeANewOneTakesASlot()
    {
        StartGame();
        ArmyController full = NewArmy(2, 3, SixKinds);
        Run("hex 2 2");
        Move(2, 3);
        Assert.Contains("Canvas/title: Armies cannot be joined, there are too many units.", Screen());
        // The join is refused, so the army stays on 2 2, the full army keeps 6 kinds and Alice
        // keeps both armies.
        Assert.Equal(("2,2", 6, 2), (At(Army()), full.GetUnitsCount(), Alice().GetArmies().Count));

        // One free slot, the first tried, and archers in the last: the archers come first.
        full.RemoveUnit(2);
        // Slot 2 is freed and an Archer stack goes into slot 5, so the full army has room for
        // exactly one new kind.
        full.SetUnit(new ArmyController.ArmyUnit(UnitStats.Create("elves", "Archer", 1), true), 5);
        // Leaving the Swordsman stack behind means only the 8 archers and the Ranger walk into the
        // full army.
        Run("tap Canvas/worldUI/armyPanel/adapter/slot3/unitPrefab");
        Move(2, 3);
        // The archers merge into slot 5 (1 + 8 = 9) before the Ranger takes the free slot 2, which
        // brings the kinds back to 6.
        Assert.Equal((9, "Ranger", 6), (full.GetUnit(5).GetCount(), full.GetUnit(2).Name, full.GetUnitsCount()));
    }

    [Fact]
    public void StepsNextToIndependentsOrOntoARivalAskForBattle()
    {
        StartGame();
        Put(2, 5);
        Move(3, 5);
        Assert.Contains("battleWindowPrefab/mainText: Alice vs Independents", Screen());
        Run("click " + Modals + "battleWindowPrefab/retreatButton");

        Put(8, 7);
        // Stepping onto the rival's army asks for battle but does not move Alice's army, which
        // stays on 8 7.
        Move(9, 7);
        Assert.Contains("battleWindowPrefab/mainText: Alice vs 电脑玩家 I.", Screen());
        Assert.Equal("8,7", At(Army()));
    }

    [Fact]
    public void TheWellRestoresMovesOnceARoundAndALongPressTellsOfAPlace()
    {
        StartGame();
        Run("hex 2 2");
        Move(3, 3);
        // The well brings the army back to its full 4 moves after the walk.
        Assert.Equal(4, Army().Moves);
        Assert.Contains("Canvas/title: All your units have restored their movement in Well", Screen());
        Army().Exhaust(1);
        // Clicking the well again in the same round restores nothing: the one spent move stays
        // spent and a message is shown instead.
        Run("hex 3 3");
        Assert.Equal(3, Army().Moves);
        Assert.Contains("Canvas/title: Well 这回合已经使用过.", Screen());

        // The trailing 1 is a long press, which only shows the place's window.
        Run("hex 4 1 1");
        Assert.Contains("placeWindowPrefab/mainText: Black market", Screen());
    }

    [Fact]
    public void TheBlackMarketSellsToAHeroAndFlashesAPriceItCantBePaid()
    {
        StartGame();
        Put(5, 1);
        Move(4, 1);
        string slot = Modals + "blackMarketWindowPrefab/slots/slot";
        // The price is read from the screen, so the gold check does not depend on which artifact
        // is offered.
        int price = int.Parse(Find<UnityEngine.UI.Text>(slot + "0/price").text);
        Run("click " + slot + "0/slot/artifactItemPrefab/buyButton");
        // Alice starts with 500 gold, and the bought artifact goes to her hero.
        Assert.Equal(500 - price, Alice().GetGold());
        Assert.Single(((HeroStats)Army().GetHero()).GetArtifacts());
        Assert.DoesNotContain(slot + "0/price", Screen());

        Alice().AddGold(-Alice().GetGold());
        Run("click " + slot + "1/slot/artifactItemPrefab/buyButton");
        // Buying without the gold is refused and marks the price with an
        // InsufficientResourcesEffect, and the artifact count stays at 1.
        Assert.NotNull(Find<FX.InsufficientResourcesEffect>(slot + "1/price"));
        Assert.Single(((HeroStats)Army().GetHero()).GetArtifacts());
    }

    [Fact]
    public void AShipCarriesTheArmyOverWaterWithItsMovesAndStaysWhereItLands()
    {
        StartGame();
        Put(6, 3);
        Move(7, 4);
        // Boarding the ship at 7 4 gives the army the ship's 12 moves, and each step on water
        // costs one of them.
        Assert.Equal(12, Army().Moves);
        Move(8, 5);
        Assert.Equal(10, Army().Moves);
        // The ship goes with the army, so the hex it left is empty.
        Assert.Null(Hex(7, 4).BasedBy);
        Move(9, 5);
        Assert.Equal("9,5", At(Army()));
        Assert.IsType<ShipController>(Hex(8, 5).BasedBy);
        // Landing on 9 5 leaves the ship on 8 5 and uses up the army's moves.
        Assert.Equal(0, Army().Moves);
    }

    [Fact]
    public void APortalTakesTheArmyAcrossUnlessTheArmyThereCantTakeItIn()
    {
        StartGame();
        ArmyController full = NewArmy(10, 4, SixKinds);
        Put(2, 7);
        Move(2, 8);
        // The full army at the far end refuses the join, so the portal does not send Alice across
        // and she stays on the portal hex.
        Assert.Contains("Canvas/title: Army cannot be joined with the one on other side of portal.", Screen());
        Assert.Equal("2,8", At(Army()));

        full.Destroy();
        // With the blocker gone, Alice steps off the portal and back on to use it again.
        Move(2, 7);
        Move(2, 8);
        Assert.Equal("10,4", At(Army()));
    }

    [Fact]
    public void RuinsAreFoughtForOnceForGoldExperienceAndAnArtifact()
    {
        StartGame();
        Put(1, 4);
        Move(1, 5);
        Assert.Contains("explorationWindowPrefab/mainText: Ancient ruins.", Screen());
        Run("click " + Modals + "explorationWindowPrefab/continueButton");
        Run("frames 5");
        Assert.Contains("battleUI", Screen());
        foreach (ArmyController garrison in Players()[0].GetArmies().OfType<GarrisonArmy>())
            foreach (ArmyController.ArmyUnit unit in garrison.GetUnits())
                unit._desc.Damage(1000);
        Run("frames 2");
        string screen = Screen();
        // The reward shown equals everything Alice gained above her starting 500.
        Assert.Contains("rewardModalPrefab/gold: " + (Alice().GetGold() - 500) + "\n", screen);
        Assert.Contains("rewardModalPrefab/experienceRow/experience: 40", screen);
        Assert.Contains("rewardModalPrefab/slots/artifactItemPrefab", screen);
        Assert.Single(((HeroStats)Army().GetHero()).GetArtifacts());

        Run("click " + Modals + "rewardModalPrefab/closeButton");
        // A second visit finds the ruins already explored.
        Run("hex 1 5");
        Assert.Contains("Canvas/title: 你来晚了，这个地方已经被探索过了.", Screen());
    }

    [Fact]
    public void GoldTreasureAndScrollsAreTakenWhereTheArmySteps()
    {
        StartGame();
        Run("hex 2 2");
        Move(3, 1);
        Assert.Contains("goldMessages/messagePrefab: +500 gold\n", Screen());
        // The gold pile adds 500 to the starting 500, and the pile leaves its hex.
        Assert.Equal(1000, Alice().GetGold());
        Assert.False(Hex(3, 1).BasedBy);

        Put(1, 3);
        Move(0, 3);
        Assert.Contains("resourceTreasureWindowPrefab/text: 300", Screen());
        Run("click " + Modals + "resourceTreasureWindowPrefab/continueButton");
        // The treasure's 300 is paid only after its window is continued, which brings the gold to
        // 1300; its artifact goes to the hero.
        Assert.Equal(1300, Alice().GetGold());
        Assert.Equal("Sword of Valor", ((HeroStats)Army().GetHero()).GetArtifacts().Single().Name);
        Assert.False(Hex(0, 3).BasedBy);

        Put(2, 3);
        Move(2, 4);
        string spell = Find<UnityEngine.UI.Text>(Modals + "resourceScrollWindowPrefab/mainText").text;
        // The scroll's spell is drawn at random: Alice is made not to know it yet.
        Alice().GetSpells().RemoveAll(s => s.Name == spell);
        Run("click " + Modals + "resourceScrollWindowPrefab/continueButton");
        Assert.Contains("Canvas/title: 你已经学习了 " + spell + " 法术.", Screen());
        // The spell is learned through the scroll's continue button.
        Assert.Contains(Alice().GetSpells(), s => s.Name == spell);
    }

    [Fact]
    public void AMineAWindmillAndAWatchtowerAreTakenForTheirIncomeAndSight()
    {
        StartGame();
        Put(3, 2);
        Move(4, 3);
        // Walking onto the mine makes Alice its owner.
        Assert.Equal(Alice(), Hex(4, 3).BasedBy.GetComponent<MineController>().GetOwner());
        Put(1, 6);
        Move(0, 6);
        Assert.Contains("goldMessages/messagePrefab: +22 gold\nCanvas/worldUI/resourcesPanel/goldMessages/messagePrefab/textAday: 每天", Screen());
        // Hex 11 2 stays hidden until the watchtower at 5 2 is taken.
        Assert.False(Hex(11, 2).IsVisible(Alice()));
        Put(4, 2);
        Move(5, 2);
        Assert.True(Hex(11, 2).IsVisible(Alice()));

        Run("click Canvas/worldUI/endTurn");
        Run("frames 30");
        Assert.Contains("resourcesPanel/gold: 706\n", Screen());
    }

    [Fact]
    public void ATriggerTellsItsEventSummonsItsArmyAndStopsTheMove()
    {
        StartGame();
        Put(5, 1);
        Move(7, 1);
        Assert.Contains("eventWindowPrefab/text: Skeletons rise from the ground.", Screen());
        // The summoned army appears on 8 2, belongs to player 0, and stops Alice's walk short of 7
        // 1.
        ArmyController summoned = (ArmyController)Hex(8, 2).OccupiedBy;
        Assert.Equal(Players()[0], summoned.GetOwner());
        Assert.Equal("6,1", At(Army()));
    }
}
