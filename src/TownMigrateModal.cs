/*
 * Modal for migrating a town to its owner's faction. Create fills the texts from the migration
 * status. OnMigrate either buys the migration, refreshes the town panel and closes, or flashes the
 * price when the purchase fails.
 */
using UnityEngine;
using UnityEngine.UI;

public class TownMigrateModal : ModalWindow {
    public Text _text;
    public Text _price;
    public Text _turns;
    public Button _button;

    private TownPanelController _panel;
    private TownController _town;

    public static TownMigrateModal Create(TownPanelController panel)
    {
        TownMigrateModal modal = CreateModal<TownMigrateModal>("townMigrateModal");
        TownController town = panel.GetTown();
        Town.Construction migrateStatus = TownStatsProvider.GetMigrationStatus();
        Faction faction = town.GetOwner().GetFaction();

        modal._panel = panel;
        modal._town = town;
        modal._mainText.text = "Migrate " + town.GetName() + " to " + faction.GetTitle();
        modal._text.text = migrateStatus._info;
        modal._price.text = migrateStatus._gold.ToString();
        modal._turns.text = migrateStatus._duration.ToString();
        // When migration is not possible, the button is only tinted grey; it still calls
        // OnMigrate, where BuyMigrate decides.
        modal._button.image.color = (
            town.CanMigrate()
                ? Color.white
                : new Color(0.9f, 0.9f, 0.9f)
        );

        return modal;
    }

    public void OnMigrate()
    {
        if (_town.BuyMigrate()) {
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
