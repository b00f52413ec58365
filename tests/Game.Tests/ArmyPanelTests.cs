/*
 * Drives the army panel through text commands against a running game and checks both the screen
 * dump and the army model behind it. Each test first calls SelectArmy, then taps, holds, drags,
 * clicks or moves a slider on hierarchy paths built from the constants below. Screen() returns
 * lines of the form "path: value", so assertions look for whole path-and-value pieces. Army()
 * reads the ArmyController behind the panel, and Names() flattens its slots into one string so
 * that moves, swaps and splits can be compared in a single assertion.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ArmyPanelTests : GameTest
{
    /// <summary>
    /// Each path is written so that a suffix can be appended directly: Panel ends in '/', Slot ends
    /// just before the slot index, and Slider ends in a space.
    /// </summary>
    const string Panel = "Canvas/worldUI/armyPanel/";
    /// <summary>
    /// Appending an index and a child gives one slot's item; for example, Slot + "3/unitPrefab"
    /// names the third slot's stack.
    /// </summary>
    const string Slot = Panel + "adapter/slot";
    /// <summary>
    /// The stats window that a long press opens inside the panel, not the modal one used for other
    /// armies.
    /// </summary>
    const string Stats = Panel + "armyStats/unitStatsWindowPrefab/";
    /// <summary>
    /// The trailing space separates the path from the value, so Run("slider " + Slider + "5") sets
    /// the split slider to 5.
    /// </summary>
    const string Slider = Panel + "splitBar/position0/bar/slider ";

    /// <summary>Plays the menu up to the first turn and selects the player's army at 2 2.</summary>
    void SelectArmy()
    {
        StartGame();
        Run("hex 2 2");
    }

    static ArmyController Army()
    {
        // TrimEnd drops Panel's final '/', so the path names the panel object itself rather than a
        // child of it.
        return Find<ArmyPanelController>(Panel.TrimEnd('/')).GetArmy();
    }

    static string Names()
    {
        // Empty slots print as "-" and stacks as their name followed directly by their count.
        // After the Swordsman stack is moved to slot 0, for example, the string starts
        // "Swordsman4,Archer8,".
        return string.Join(",", Army().GetUnits().Select(u => u == null ? "-" : u._desc.Name + u._desc._count));
    }

    [Fact]
    public void SelectingAnArmyShowsItsStacksAndATapGreysAStackLeftBehind()
    {
        SelectArmy();
        string screen = Screen();
        // On selection the Archer stack shows 8 in slot 1 and the Swordsman stack shows 4 in slot
        // 3. Slot 2's item is bound to the army unit with the same index.
        Assert.Contains(Slot + "1/unitPrefab/count: 8\n", screen);
        Assert.Contains(Slot + "3/unitPrefab/count: 4\n", screen);
        Assert.Equal(Army().GetArmyUnit(2), Find<ArmyPanel.UnitItem>(Slot + "2/unitPrefab").GetUnit());
        Assert.DoesNotContain("greyed", screen);

        // A tap toggles whether the stack is active: the icon turns greyed and _isActive turns
        // false, and a second tap undoes both.
        Run("tap " + Slot + "1/unitPrefab");
        Assert.Contains(Slot + "1/unitPrefab/icon (greyed)", Screen());
        Assert.False(Army().GetArmyUnit(1)._isActive);
        Run("tap " + Slot + "1/unitPrefab");
        Assert.DoesNotContain("greyed", Screen());
    }

    [Fact]
    public void TappingAStackOfAnotherArmyOpensItsStats()
    {
        SelectArmy();
        // The trailing 1 makes this a long press on the Independents' army, which opens the
        // armyPropertyWindowPrefab modal whose slots are used below.
        Run("hex 4 6 1");
        Run("hold Canvas/Modals/armyPropertyWindowPrefab/units/slot2/unitPrefab 1");
        // The tap on the other army's stack is what brings up the unit stats modal checked below.
        Run("tap Canvas/Modals/armyPropertyWindowPrefab/units/slot2/unitPrefab");
        string w = "Canvas/Modals/unitStatsWindowPrefab";
        string screen = Screen();
        Assert.Contains(w + "/mainText: Skeleton archer\n", screen);
        Assert.Contains(w + "/bars/lives/value: 6\n", screen);
        Assert.Contains(w + "/bars/moves/valueMax: /4\n", screen);
        Assert.Contains(w + "/attack: 3\n", screen);
        Assert.Contains(w + "/defense: 1\n", screen);
        Assert.Contains(w + "/magicResist: 1\n", screen);
        // The skeleton archers are not a hero, so the window has no level row.
        Assert.DoesNotContain(w + "/level", screen);
        // The race label and the attack-type icon are checked by sprite name; only the prefix of
        // the attack icon's name is fixed.
        Assert.Equal("undead", Find<UnitStatsWindow>(w)._label.sprite.name);
        Assert.StartsWith("attack_", Find<UnitStatsWindow>(w)._attackTypeIcon.sprite.name);
    }

    [Fact]
    public void ALongPressShowsTheExtendedStatsAgainAfterEachClose()
    {
        SelectArmy();
        // A long press opens the panel's own stats window, and unlike a tap it leaves the stack
        // active.
        Run("hold " + Slot + "3/unitPrefab 1");
        Assert.Contains(Stats + "mainText: Elf swordsman\n", Screen());
        Assert.Contains(Stats + "abilities/slots/0/abilityItemPrefab [button] First Strike", Screen());
        Assert.True(Army().GetArmyUnit(3)._isActive);
        // With the window open, a tap on another stack switches the shown stats to that stack.
        Run("tap " + Slot + "1/unitPrefab");
        Assert.Contains(Stats + "mainText: Elf archer\n", Screen());
        Run("click " + Stats + "closeButton");
        Assert.DoesNotContain("armyStats", Screen());

        HeroStats hero = (HeroStats)Army().GetUnit(2);
        // The artifact is given before the hero's stats open, so the artifacts row has an item to
        // show.
        hero.AddArtifact(ConfigStatsProvider.GetArtifact("Sword of Valor"));
        Run("hold " + Slot + "2/unitPrefab 1");
        string screen = Screen();
        Assert.Contains(Stats + "mainText: " + hero.Title + "\n", screen);
        Assert.Contains(Stats + "level/levelText: 1\n", screen);
        Assert.Contains(Stats + "bars/experience/valueMax: /100\n", screen);
        Assert.Contains(Stats + "artifacts/slots/0/artifactItemPrefab [button]", screen);
        Assert.Contains("(level 2)", screen);
        // A second long press on the same hero rebuilds the artifact slot rather than adding to
        // it, so slot 0 keeps exactly one child.
        Run("hold " + Slot + "2/unitPrefab 1");
        Assert.Equal(1, Host.Find(Stats + "artifacts/slots/0").transform.childCount);
        // Switching to a plain stack drops the experience bar, which is shown only for the hero.
        Run("tap " + Slot + "3/unitPrefab");
        Assert.DoesNotContain(Stats + "bars/experience", Screen());
        // The blocker behind the window closes it just as the close button does.
        Run("click " + Panel + "statsBlocker");
        Assert.DoesNotContain("armyStats", Screen());
    }

    [Fact]
    public void DroppingAStackMovesItToAnEmptySlotOrSwapsIt()
    {
        SelectArmy();
        // Dropping on the empty slot 0 moves the whole stack there and empties slot 3.
        Run("drag " + Slot + "3/unitPrefab " + Slot + "0");
        Assert.Contains(Slot + "0/unitPrefab/count: 4\n", Screen());
        // Substring(0, 19) covers exactly "Swordsman4," (11 characters) plus "Archer8," (8
        // characters).
        Assert.Equal("Swordsman4,Archer8,", Names().Substring(0, 19));
        Assert.Null(Army().GetUnit(3));
        // A drop on an empty slot also opens the split bar, as the next test shows, so it is
        // closed before the next drag.
        Run("click " + Panel + "splitBlocker");
        // Slot 0 is now occupied, so this drop swaps the two stacks instead of moving one.
        Run("drag " + Slot + "1/unitPrefab " + Slot + "0");
        Assert.Contains(Slot + "0/unitPrefab/count: 8\n", Screen());
        Assert.Contains(Slot + "1/unitPrefab/count: 4\n", Screen());
        Assert.StartsWith("Archer8,Swordsman4,", Names());
    }

    [Fact]
    public void TheSplitBarSharesAStackBetweenTwoSlots()
    {
        SelectArmy();
        // Moving all 8 archers onto the empty slot 0 opens the split bar.
        Run("drag " + Slot + "1/unitPrefab " + Slot + "0");
        Assert.Contains(Panel + "splitBlocker [button]", Screen());
        // The slider value is the count kept in the target slot, and the rest returns to the
        // source: 8 split at 5 gives Archer5 and Archer3.
        Run("slider " + Slider + "5");
        Assert.StartsWith("Archer5,Archer3,", Names());
        Run("click " + Panel + "splitBlocker");
        Assert.DoesNotContain("splitBlocker", Screen());

        // Dropping the 3 back onto the 5 merges them into Archer8 and empties slot 1, and the
        // split bar opens again.
        Run("drag " + Slot + "1/unitPrefab " + Slot + "0");
        Assert.StartsWith("Archer8,-,", Names());
        Assert.Contains(Panel + "splitBlocker [button]", Screen());
        Run("slider " + Slider + "6");
        Assert.Contains(Slot + "1/unitPrefab/count: 2\n", Screen());
        // A value of 8 leaves nothing for slot 1, so it goes back to empty.
        Run("slider " + Slider + "8");
        Assert.StartsWith("Archer8,-,", Names());
    }

    [Fact]
    public void ALongPressOnABattleUnitShowsItsLevelActionsAndEnchantments()
    {
        SelectArmy();
        // Two clicks on the Independents' hex walk to them; after 100 frames the battle window is
        // up and its battle button starts the tactical battle.
        Run("hex 4 6");
        Run("hex 4 6");
        Run("frames 100");
        Run("click Canvas/Modals/battleWindowPrefab/battleButton");
        Run("frames 60");
        Run("click Canvas/battleUI/spellsButton");
        // After Haste is picked, the two clicks on 5 2 cast it on Alice's archers, and the frames
        // let it take effect.
        Run("click Canvas/battleUI/spellBook/book/items/Haste");
        Run("hex 5 2");
        Run("hex 5 2");
        Run("frames 60");
        // The trailing 1 makes this a long press on the archers, which opens the unit hint modal
        // read below.
        Run("hex 5 2 1");
        string hint = "Canvas/Modals/unitHintModalPrefab/";
        string screen = Screen();
        Assert.Contains(hint + "mainText: 8/8\n", screen);
        Assert.Contains(hint + "infoText: 1\n", screen);
        Assert.Contains(hint + "enchantments/enchantmentPrefab/text: 2", screen);
        // The hero's aura (no priority) and the spell's buff.
        Assert.Equal(new[] { "SteadyAim", "Hasted" }, Find<Transform>(hint + "enchantments").Cast<Transform>().Select(e => e.GetComponent<UnitEnchantmentItem>()._icon.sprite.name));
        // Archers have two action points, both left: the third icon is hidden, none greyed.
        Assert.Equal(2, Find<Transform>(hint + "actions").Cast<Transform>().Count(a => a.gameObject.activeSelf));
        Assert.DoesNotContain("greyed", screen);
    }
}
