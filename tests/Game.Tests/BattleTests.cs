/*
 * Covers armies meeting on the world map, the battle window's retreat, auto-resolve and battle
 * buttons, rewards and level-ups, taking towns, and tactical battles: moving, melee and ranged
 * attacks, spells, auras, the computer's turn and the end of a battle. Players are read by child
 * index under the arena's Players object: 0 owns the Independents, 1 is Alice, and 2 is the
 * computer that AttackTheComputer sends her against. World tests place armies with SetField and
 * click hexes. Tactical tests start with StartBattle, then Order and Cast click twice and advance
 * frames so that animations finish, and the results are checked against worked sums of lives and
 * mana.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests : GameTest
{
    const string Window = "Canvas/Modals/battleWindowPrefab/";

    /// <summary>Alice's army walks at the Independents, who guard the hexes around them.</summary>
    void MeetIndependents()
    {
        Run("hex 2 2");
        Run("hex 4 6");
        Run("hex 4 6");
        // The walk stops on 3 5, next to the Independents, and the 60 frames let the battle window
        // appear.
        Run("frames 60");
    }

    static PlayerController Player(int index)
    {
        // Player order follows the order of the children under the Players object.
        return Find<GameController>("arena").Players.transform.GetChild(index).GetComponent<PlayerController>();
    }

    static ArmyController Army(int player)
    {
        return Player(player).GetArmies()[0];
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
        // GetLastBattleCount holds each stack's size on entering the meeting: 6 for the
        // Independents' slot 2 and 8 for Alice's archers.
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
        // Retreating puts Alice's army one hex back along its path, from 3 5 to 3 4.
        Assert.Equal((3, 4), At(Army(1)));

        // The computer's army steps on Alice's, on a turn where she has nothing selected.
        Find<WorldUIController>("Canvas/worldUI").SelectUnit(null);
        // One frame lets the deselection close the army panel.
        Run("frames 1");
        Assert.DoesNotContain("armyPanel", Screen());
        // The computer's army is set directly onto Alice's hex.
        Army(2).SetField(Hex(3, 4).gameObject);
        Run("frames 10");
        string screen = Screen();
        Assert.Contains(Window + "mainText: 电脑玩家 I. vs Alice", screen);
        // A human defender is given no retreat, and the panel shows the defender's own army.
        Assert.DoesNotContain("retreatButton", screen);
        Assert.Contains("Canvas/worldUI/armyPanel/adapter/slot3/unitPrefab/count: 4", screen);
    }

    /// <summary>The computer's army waits at (10, 7) or in its town (10, 8); Alice's army attacks from (9, 8).</summary>
    void AttackTheComputer(int y)
    {
        Army(2).SetField(Hex(10, y).gameObject);
        Army(1).SetField(Hex(9, 8).gameObject);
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
        // In the town the chance shown for Alice is 71%.
        Assert.Contains(Window + "chance: 71%", Screen());
        Run("click " + Window + "autoButton");
        Run("frames 1");
        // Alice loses the auto-resolve: she has no armies left, the computer's slot 1 keeps 7, her
        // mana is 0, and she gets no reward window.
        Assert.Empty(Player(1).GetArmies());
        Assert.Equal(7, Army(2).GetUnit(1).GetCount());
        Assert.Equal(0, Player(1).GetMana());
        Assert.DoesNotContain("rewardModalPrefab", Screen());

        // The fallen hero comes back in Alice's town on her next turn.
        Run("click Canvas/worldUI/endTurn");
        Run("frames 30");
        // The Ranger reappears on 1 1.
        Assert.Equal((1, 1), At(Army(1)));
        Assert.Equal("Ranger", Army(1).GetHero().Name);
    }

    [Fact]
    public void TwoComputerPlayersFightWithoutAWindow()
    {
        StartGame();
        Army(2).SetField(Hex(4, 6).gameObject);
        Run("frames 1");
        // When two computer players meet, no battle window opens; the Independents are wiped out
        // and player 2's gold goes from 500 to 600 with the 100 reward.
        Assert.DoesNotContain("battleWindowPrefab", Screen());
        Assert.Empty(Player(0).GetArmies());
        Assert.Equal(600, Player(2).GetGold());
    }

    [Fact]
    public void TheWinnerTakesTheRewardAndItsHeroLevelsUp()
    {
        StartGame();
        HeroStats hero = (HeroStats)Army(1).GetHero();
        // 90 experience plus the battle's 50 gives 140, which passes the 100 needed for level 2.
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
        // Alice wins, but her archers go from 8 down to 4.
        Assert.Equal(4, Army(1).GetUnit(1).GetCount());

        // The next level's window waits for this one, also when news passes meanwhile.
        hero.AddExperience(160, Player(1));
        Player(1).AddNews("news", Player(1));
        Run("frames 5");
        // Exactly one level-up window is on screen, even though the news arrived while the level 3
        // one was waiting.
        Assert.Single(Screen().Split('\n'), l => l.Contains("levelUpWindowPrefab/text"));
        Run("click Canvas/Modals/levelUpWindowPrefab/continueButton");
        Assert.Contains("levelUpWindowPrefab/text: Level 3", Screen());
    }

    [Fact]
    public void AWinnerWithoutAHeroGetsNoExperience()
    {
        StartGame();
        // Removing the hero in slot 2 leaves the army with no one to gain experience, so the
        // reward has no experience row.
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
        // The defenders in slots 1 and 3 are removed so that Alice wins the auto-resolve.
        Army(2).RemoveUnit(1);
        Army(2).RemoveUnit(3);
        AttackTheComputer(8);
        Run("click " + Window + "autoButton");
        Run("frames 1");
        // The town on 10 8 now belongs to Alice.
        Assert.Equal(Player(1), Find<WorldMapController>("arena/worldMap").GetHex(10, 8).BasedBy.GetComponent<OwnedObjectController>().GetOwner());
        Assert.Empty(Player(2).GetArmies());
    }

    [Fact]
    public void TheRuinsGarrisonBattleEndsWithTheRewardAndTheRuinsExplored()
    {
        StartGame();
        Army(1).SetField(Hex(1, 5).gameObject);
        // Setting Alice's army on the ruins opens the exploration window, and continuing starts a
        // tactical battle against the garrison.
        Run("click Canvas/Modals/explorationWindowPrefab/continueButton");
        Assert.Contains("Canvas/battleUI/endTurn", Screen());
        // The garrison falls (the battle itself is played in the tactical battle's tests).
        foreach (Transform unit in Player(0)._battleUnits)
            unit.GetComponent<BattleUnitController>().GetUnitStats().Damage(100);
        Run("frames 2");
        string screen = Screen();
        // The garrison's reward is 580 gold plus an artifact, which goes to Alice's hero.
        Assert.Contains("rewardModalPrefab/gold: 580", screen);
        Assert.Contains("rewardModalPrefab/slots/artifactItemPrefab", screen);
        Assert.Single(((HeroStats)Army(1).GetHero()).GetArtifacts());
        Run("click Canvas/Modals/rewardModalPrefab/closeButton");
        Run("hex 1 5");
        // Two clicks on the ruins hex attempt a visit and get the explored message.
        Run("hex 1 5");
        Assert.Contains("Canvas/title: 你来晚了，这个地方已经被探索过了.", Screen());
    }

    // Tactical battles ------------------------------------------------------------------

    const string Battle = "Canvas/battleUI/";

    /// <summary>Alice attacks the Independents and fights: her Archer x8 (5, 2), Ranger (6, 2)
    /// and Swordsman x4 (7, 2) against their Skeleton archer x6 (6, 17) and Necromancer x2 (7, 17).</summary>
    void StartBattle()
    {
        StartGame();
        MeetIndependents();
        Run("click " + Window + "battleButton");
    }

    static BattleUnitController Unit(int player, int index)
    {
        // Battle units are children of the player's _battleUnits in army slot order, with empty
        // slots skipped; Unit(1, 0), for example, is the stack from Alice's slot 1.
        return Player(player)._battleUnits.GetChild(index).GetComponent<BattleUnitController>();
    }

    /// <summary>Sets a unit down on a battle hex (a set-up: the game places units only by moving them).</summary>
    static void Put(BattleUnitController unit, int x, int y)
    {
        // GetHexagonObject turns battle coordinates into the hex object that SetField expects.
        unit.SetField(Find<BattleMapController>("arena/battleMap").GetHexagonObject(x, y));
    }

    static (int, int) At(BattleUnitController unit)
    {
        int2 c = unit.Hex.GetCoords();
        return (c.x, c.y);
    }

    /// <summary>Selects the unit at a hex and clicks a target hex twice (the path, then the action).</summary>
    void Order(int x, int y, int toX, int toY)
    {
        Run("hex " + x + " " + y);
        Run("hex " + toX + " " + toY);
        Run("hex " + toX + " " + toY);
        // 60 frames cover the walk and any attack animation.
        Run("frames 60");
    }

    [Fact]
    public void TheBattleButtonSetsTheArmiesOnTheBattleMap()
    {
        StartBattle();
        GameController game = Find<GameController>("arena");
        Assert.Equal(Find<BattleUIController>("Canvas/battleUI"), game._ui);
        // During the battle the battle UI replaces the world UI, and the world map is hidden.
        Assert.False(game._worldUI.gameObject.activeSelf);
        Assert.False(game.transform.Find("worldMap").gameObject.activeSelf);
        Assert.Equal(new[] { (5, 2), (6, 2), (7, 2) }, Enumerable.Range(0, 3).Select(i => At(Unit(1, i))));
        Assert.Equal(new[] { (6, 17), (7, 17) }, Enumerable.Range(0, 2).Select(i => At(Unit(0, i))));
        // The battle unit wraps the same UnitStats object as the army slot, so damage in battle
        // reaches the army.
        Assert.Same(Army(1).GetUnit(1), Unit(1, 0).GetUnitStats());
        Assert.Equal(Player(1), game._ui.CurrentPlayer());
        Assert.Contains(Battle + "resourcesPanel/mana: 10", Screen());
        Assert.Contains(Battle + "endTurn [button]", Screen());
    }

    [Fact]
    public void AUnitMovesAsFarAsItsMovesGoThenIsRefused()
    {
        StartBattle();
        BattleUnitController archer = Unit(1, 0);
        Order(5, 2, 5, 12);
        // The archer has 4 moves, so it stops on 5 6, four hexes from 5 2, with no movement left.
        Assert.Equal((5, 6), At(archer));
        Assert.Contains(Battle + "unitPanel/bars/movement/value: 0", Screen());
        // With no movement left, a second order is refused and the archer stays on 5 6.
        Run("hex 5 12");
        Run("hex 5 12");
        Run("frames 60");
        Assert.Equal((5, 6), At(archer));
    }

    [Fact]
    public void AMeleeUnitWalksUpAndStrikesAndTheDefenderCounters()
    {
        StartBattle();
        BattleUnitController swordsman = Unit(1, 2), skeletons = Unit(0, 0);
        // The skeletons are put where the swordsman can reach them this turn.
        Put(skeletons, 7, 5);
        Order(7, 2, 7, 5);
        Assert.Equal(1, MapController.FlyDistance(swordsman.Hex, skeletons.Hex));
        // Each strike lands on the model's "AttackLanded" event; the skeletons' counters hit back.
        Assert.Equal(new[] { "Attack", "Hitted", "Attack", "Hitted" }, swordsman.Animator.TriggerLog);
        // The 6 skeletons' 36 lives lose two strikes of 16 each, leaving 4.
        Assert.Equal(36 - 2 * 16, skeletons.GetUnitStats().GetTotalLives());
        // The swordsman stack started with 60 lives, so the counters did land.
        Assert.True(swordsman.GetUnitStats().GetTotalLives() < 60);
    }

    [Fact]
    public void AnArcherShootsOncePerActionPointAtHalfDamageThroughAUnit()
    {
        StartBattle();
        BattleUnitController skeletons = Unit(0, 0);
        Put(skeletons, 5, 9);
        Order(5, 2, 5, 9);
        // The skeletons on 5 9 are not hit by this order, so their 36 lives are untouched.
        Assert.Equal(36, skeletons.GetUnitStats().GetTotalLives());

        // Still selected, the archer shoots at them in range, past the swordsman.
        Put(skeletons, 5, 7);
        Put(Unit(1, 2), 5, 4);
        // Tapping the first ability picks the archer's shot before the target is clicked.
        Run("tap " + Battle + "unitPanel/abilities/#0");
        Run("hex 5 7");
        Run("hex 5 7");
        Run("frames 60");
        // Two shots of 16 each land past the swordsman on 5 4, so 36 drops to 4.
        Assert.Equal(36 - 2 * 16, skeletons.GetUnitStats().GetTotalLives());
    }

    /// <summary>Picks a spell from the book and casts it on a hex (a second click confirms).</summary>
    void Cast(string spell, int x, int y)
    {
        Run("click " + Battle + "spellsButton");
        // The quotes keep a spell name with a space, such as Magic Arrow, as one argument.
        Run("click \"" + Battle + "spellBook/book/items/" + spell + "\"");
        Run("hex " + x + " " + y);
        Run("hex " + x + " " + y);
        Run("frames 40");
    }

    void EndTurn()
    {
        Run("click " + Battle + "endTurn");
        // 300 frames let the computer's whole turn play out before control comes back.
        Run("frames 300");
    }

    [Fact]
    public void ASpellPaysManaAndIsRefusedWithoutIt()
    {
        StartBattle();
        Run("click " + Battle + "spellsButton");
        Assert.Contains(Battle + "spellBook/book/items/Haste [button] Haste 8", Screen());
        // Magic Arrow takes 3 of the skeletons' 36 lives, and its cost of 5 takes the mana from 10
        // to 5.
        Cast("Magic Arrow", 6, 17);
        Assert.Equal(36 - 3, Unit(0, 0).GetUnitStats().GetTotalLives());
        Assert.Contains(Battle + "resourcesPanel/mana: 5", Screen());
        // One spell a turn; on the next, 5 mana no longer pays for Haste.
        Run("click " + Battle + "spellsButton");
        // A second spell in the same turn is refused: the book does not open.
        Assert.DoesNotContain("spellBook/book", Screen());
        EndTurn();
        Run("click " + Battle + "spellsButton");
        // On the next turn the remaining 5 mana can pay for Magic Arrow at 5 but not for Haste at
        // 8.
        Assert.Contains("items/Haste [button, disabled] Haste 8", Screen());
        Assert.Contains("items/Magic Arrow [button] Magic Arrow 5", Screen());
    }

    /// <summary>Alice learns spells (a set-up: towns and scrolls teach them).</summary>
    static void Learn(params string[] spells)
    {
        foreach (string spell in spells) Player(1).AddSpell(ConfigStatsProvider.GetSpell(spell));
    }

    static int TotalLives(BattleUnitController unit)
    {
        return unit.GetUnitStats().GetTotalLives();
    }

    [Fact]
    public void BlessEnchantsAUnitAndDispelTakesItsBattlePassivesAway()
    {
        StartBattle();
        Learn("Bless", "Dispel");
        // Adding 40 to the 10 mana makes 50, which covers both spells.
        Player(1).AddMana(40);
        Cast("Bless", 5, 2);
        // The archers' ranged attack of 4 gains 1 from the Ranger's aura and 2 from Bless.
        Assert.Equal(4 + 1 + 2, Unit(1, 0).GetUnitStats().RangedAttack());
        Run("hex 5 2");
        Assert.Contains(Battle + "unitPanel/enchantments/enchantmentPrefab/text: 3", Screen());
        Player(1).ResetCastedThisTurn(); // as on the next turn
        Cast("Dispel", 5, 2);
        // Dispel removes Bless and the aura bonus together, which brings the attack back to the
        // base 4.
        Assert.Equal(4, Unit(1, 0).GetUnitStats().RangedAttack());
    }

    [Fact]
    public void SpellsRaiseTheDeadResurrectAndSummon()
    {
        StartBattle();
        Learn("Raise Dead", "Resurrect", "Summon Skeletons");
        Player(1).AddMana(40);
        // Both stacks are killed so that their corpses can be targeted.
        Unit(0, 0).Damage(100);
        Unit(1, 2).Damage(100);
        Cast("Raise Dead", 6, 17);
        Player(1).ResetCastedThisTurn();
        Cast("Resurrect", 7, 2);
        Player(1).ResetCastedThisTurn();
        Cast("Summon Skeletons", 8, 2);
        // Raise Dead turns the dead enemy stack on 6 17 into Alice's skeletons, Resurrect restores
        // her swordsmen on 7 2, and Summon adds a fifth stack from 8 2; all of them join her
        // battle units.
        Assert.Equal(new[] { "Archer 64", "Ranger 20", "Swordsman 7", "SkeletonWarrior 19", "SkeletonWarrior 8" },
                     Enumerable.Range(0, 5).Select(i => Unit(1, i).GetUnitStats().Name + " " + TotalLives(Unit(1, i))));
        Assert.Equal((6, 17), At(Unit(1, 3)));
        // The three spells cost 10, 15 and 12 out of 50, which leaves 13.
        Assert.Equal(50 - 10 - 15 - 12, Player(1).GetMana());
    }

    [Fact]
    public void SacrificeKillsTheWholeStackForHalfItsLivesInMana()
    {
        StartBattle();
        Learn("Sacrifice");
        Cast("Sacrifice", 7, 2);
        Assert.True(Army(1).GetUnit(3).IsDead());
        // Sacrifice costs 1 and returns half of the swordsmen's 60 lives: 10 - 1 + 30 = 39, and no
        // corpse is left behind.
        Assert.Equal(10 - 1 + 60 / 2, Player(1).GetMana());
        Assert.Null(Find<BattleMapController>("arena/battleMap").GetHex(7, 2).GetComponent<BattleHexagonController>().GetTopCorpse());
    }

    [Fact]
    public void AFireballHurtsWhenItLandsAndAnEclipseOnlyCostsItsMana()
    {
        StartBattle();
        Learn("Fireball", "Eclipse");
        Player(1).AddMana(40);
        Run("click " + Battle + "spellsButton");
        Run("click " + Battle + "spellBook/book/items/Fireball");
        Run("hex 6 17");
        Run("hex 6 17");
        // The Fireball hurts only when it lands, so the 36 lives are unchanged right after the
        // clicks and are down by 5 after 40 frames.
        Assert.Equal(36, TotalLives(Unit(0, 0)));
        Run("frames 40");
        Assert.Equal(36 - 5, TotalLives(Unit(0, 0)));
        Player(1).ResetCastedThisTurn();
        Cast("Eclipse", 6, 10);
        // Fireball at 12 and Eclipse at 20 are paid from 50, and the Eclipse leaves no action
        // running.
        Assert.Equal(50 - 12 - 20, Player(1).GetMana());
        Assert.False(Find<BattleUIController>("Canvas/battleUI").IsActionInProgress());
    }

    [Fact]
    public void TheUnitPanelShowsTheSelectedUnitAndAnAuraLastsWhileItsSourceLives()
    {
        StartBattle();
        Run("hex 5 2");
        string screen = Screen();
        foreach (string line in new[] { "count: 8", "bars/lives/value: 8", "bars/lives/max: 8", "bars/movement/value: 4", "bars/movement/max: 4", "cancel [button]" })
            Assert.Contains(Battle + "unitPanel/" + line, screen);
        Assert.Contains(Battle + "resourcesPanel/mana: 10", screen);
        Assert.Equal("Archer", Find<UnityEngine.UI.Image>(Battle + "unitPanel/image").sprite.name);
        Assert.Equal(Color.white, Find<UnityEngine.UI.Image>(Battle + "unitPanel/actions/1/icon").color);
        // The Ranger's Archery Master steadies the other archers' aim while he lives.
        Assert.Equal(5, Unit(1, 0).GetUnitStats().RangedAttack());
        Unit(1, 1).Damage(100);
        Assert.Equal(4, Unit(1, 0).GetUnitStats().RangedAttack());
    }

    [Fact]
    public void AfterAliceTheComputerMovesShootsAndCasts()
    {
        StartGame();
        // Against the computer's army on open ground at 10 7, no gate or towers are involved.
        AttackTheComputer(7);
        Run("click " + Window + "battleButton");
        Learn("Bless");
        Order(5, 2, 5, 4);
        Cast("Bless", 5, 4);
        // Walking from 5 2 to 5 4 uses 2 of the archers' 4 moves.
        Assert.Equal(2, Unit(1, 0).Moves);
        EndTurn();
        Assert.Equal(Player(1), Find<BattleUIController>("Canvas/battleUI").CurrentPlayer());
        Assert.Equal(4, Unit(1, 0).Moves);
        Run("hex 5 4");
        // Bless's count has gone down from 3 to 2 over one round, and the archers' moves are back
        // to 4.
        Assert.Contains(Battle + "unitPanel/enchantments/enchantmentPrefab/text: 2", Screen());
        Assert.Equal(10 - 5, Player(2).GetMana());
        // During its turn the computer spent 5 mana, moved all its stacks off row 17 and hurt the
        // archers' 64 lives.
        Assert.All(Enumerable.Range(0, 3), i => Assert.True(At(Unit(2, i)).Item2 < 17));
        Assert.True(TotalLives(Unit(1, 0)) < 64);
    }

    [Fact]
    public void TheBattleEndsWhenTheLastEnemyFallsAndTheWorldComesBack()
    {
        StartBattle();
        Unit(0, 1).Damage(100);
        Put(Unit(0, 0), 5, 6);
        Order(5, 2, 5, 6);
        GameController game = Find<GameController>("arena");
        // When the last enemy falls, the world UI and world map return, the battle map is hidden,
        // and Alice's battle units are cleared.
        Assert.Equal(game._worldUI, game._ui);
        Assert.True(game.transform.Find("worldMap").gameObject.activeSelf);
        Assert.False(game.transform.Find("battleMap").gameObject.activeSelf);
        Assert.Equal(0, Player(1)._battleUnits.childCount);
        Assert.Contains("rewardModalPrefab/gold: 100", Screen());
        Assert.Empty(Player(0).GetArmies());
    }

    [Fact]
    public void AtATownTheGateStandsBeforeTheDefendersButDoesNotHoldTheTown()
    {
        StartGame();
        AttackTheComputer(8);
        Run("click " + Window + "battleButton");
        GateController gate = Player(2)._battleUnits.GetComponentInChildren<GateController>();
        // In a town battle the gate is one of the defender's battle units, placed on 7 15 in front
        // of them.
        Assert.Equal((7, 15), At(gate));
        EndTurn(); // the computer's archers climb the towers
        BattleUnitController archers = Unit(2, 0);
        Assert.Contains(At(archers), new[] { (4, 15), (10, 15) });
        // On a tower the computer's archers gain 3 range on top of their 5.
        Assert.Equal(5 + 3, ((AttackAbility)archers.MainAttackAbility).GetRange(archers));
        foreach (int i in new[] { 0, 1, 2 }) Unit(2, i).Damage(1000);
        Run("frames 5");
        // Killing the three defending stacks wins the town even though the gate still stands.
        Assert.Equal(Player(1), Find<WorldMapController>("arena/worldMap").GetHex(10, 8).BasedBy.GetComponent<OwnedObjectController>().GetOwner());
    }
}
