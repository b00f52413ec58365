/*
 * Modal for upgrading a town to its next status. Create shows the next status's gold and duration,
 * icons for the units of the next level, and hint items for its visible improvements. OnUpgrade
 * buys the upgrade, refreshes the panel and closes, or flashes the price when the purchase fails.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TownUpgradeModal : ModalWindow {
    public Text _price;
    public Text _turns;
    public Button _buttonUpgrade;
    public Transform _unitSlots;
    public Transform _improvementsSlots;

    private TownPanelController _panel;
    private TownController _town;

    public static TownUpgradeModal Create(TownPanelController panel)
    {
        TownUpgradeModal modal = CreateModal<TownUpgradeModal>("townUpgradeModal");
        TownController town = panel.GetTown();
        Town.Construction status = TownStatsProvider.GetStatus((int)town.GetStatus());
        Town.Construction nextStatus = TownStatsProvider.GetStatus((int)town.GetStatus().Next());

        modal._panel = panel;
        modal._town = town;
        modal._mainText.text = "升级 " + status._title + " 到 " + nextStatus._title;
        modal._price.text = nextStatus._gold.ToString();
        modal._turns.text = nextStatus._duration.ToString();
        modal._buttonUpgrade.image.color = (
            town.CanUpgrade()
                ? Color.white
                : new Color(0.9f, 0.9f, 0.9f)
        );

        // The units shown belong to the level one above the current status; for example, status 2
        // lists level 3 units.
        int level = (int)town.GetStatus() + 1;
        List<string> units = UnitStatsProvider.GetUnitNamesList(town.GetFaction(), level);
        // Each unit needs a child slot under _unitSlots at the same index; slots are only switched
        // on here, never off.
        for (int i = 0; i < units.Count; i++) {
            Transform slot = modal._unitSlots.GetChild(i);
            slot.gameObject.SetActive(true);
            Image icon = slot.Find("icon").GetComponent<Image>();
            icon.sprite = UnityHelper.LoadSprite("icons/units/" + units[i]);
        }

        foreach (var improvement in nextStatus._upgradeEffects) {
            // Improvements not flagged as visible in the GUI get no hint item.
            if (!improvement._guiVisible) {
                continue;
            }
            Sprite sprite = UnityHelper.LoadSprite("icons/buildings/" + improvement._name);
            Modal.AdvancedHintItem.Create(modal._improvementsSlots, improvement._title, improvement._info, sprite);
        }

        return modal;
    }

    public void OnUpgrade()
    {
        if (_town.BuyUpgrade()) {
            _panel.Refresh();
            Close();
        } else {
            FX.IntervalEffect.Create<FX.InsufficientResourcesEffect>(_price.gameObject);
        }
    }

    public override void Close()
    {
        base.Close();
    }
}
