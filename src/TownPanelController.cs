using System.Collections.ObjectModel;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Panel of a selected town: units to recruit, the upgrade and migration of the town, and the
/// cancelling of a running construction.
/// </summary>
public class TownPanelController : PanelController
{
	public Text _name;
	public Transform _units;
	public TownPanel.UpgradeButton _upgrade;
	public TownPanel.ConstructionButton _migrate;
	public GameObject _cancelButton;

	private TownController _town;

	public void SetTown(TownController town)
	{
		_town = town;
		Refresh();
	}

	public TownController GetTown()
	{
		return _town;
	}

	public void Refresh()
	{
		_name.text = _town.GetName();
		_upgrade.Refresh(_town);
		_migrate.gameObject.SetActive(_town.IsMigrationPossible());
		_cancelButton.SetActive(_town.IsUnderConstruction());

		// One row per produced unit; units the town cannot sell now are greyed.
		UnityHelper.DestroyChildren(_units);
		ReadOnlyCollection<Town.Unit> units = _town.GetProducedUnits();
		for (int i = 0; i < units.Count; i++) {
			Town.Unit unit = units[i];
			GameObject item = UnityHelper.CreatePrefab("gui/townPanel/unitPrefab", _units);
			item.transform.Find("icon").GetComponent<Image>().sprite = UnityHelper.LoadSprite("icons/units/" + unit._name);
			item.transform.Find("name").GetComponent<Text>().text = unit._title;
			item.transform.Find("price").GetComponent<Text>().text = unit._gold.ToString();
			item.transform.Find("count").GetComponent<Text>().text = unit._production + "/" + unit._productionMax;
			item.GetComponent<Image>().color = _town.CanBuy(unit) ? Color.white : Color.gray;

			int index = i;
			item.GetComponent<Button>().onClick.AddListener(() => OnRecruit(index));
		}
	}

	/// <summary>
	/// A unit the player cannot pay for flashes its price.
	/// </summary>
	public void OnRecruit(int index)
	{
		Town.Unit unit = _town.GetProducedUnits()[index];
		if (_town.BuyUnit(unit)) {
			Refresh();
		} else if (!_town.CanBuyItem(unit)) {
			FX.IntervalEffect.Create<FX.InsufficientResourcesEffect>(_units.GetChild(index).Find("price").gameObject);
		}
	}

	public void OnUpgrade()
	{
		// A town at its last level has nothing to offer; its button says so.
		if (!_town.GetStatus().HasNext()) {
			return;
		}
		if (_town.IsUnderConstruction()) {
			_upgrade.ShowHint("Another construction is in progress.");
			return;
		}
		Modals.Open(TownUpgradeModal.Create(this));
	}

	public void OnMigrate()
	{
		if (_town.IsUnderConstruction()) {
			_migrate.ShowHint("Another construction is in progress.");
			return;
		}
		Modals.Open(TownMigrateModal.Create(this));
	}

	public void OnCancel()
	{
		_town.CancelConstruction();
		Refresh();
	}
}
