using UnityEngine;

/// <summary>
/// Panel of the selected army: its stacks, the stats of a stack on a long press, and the split
/// bar after a stack of several units was moved to another slot.
/// </summary>
public class ArmyPanelController : PanelController, IArmyAdapterListener
{
	public ArmyAdapter _adapter;
	public ArmyStatsController _armyStats;
	public SplitBarController _splitBar;

	public override void Awake()
	{
		base.Awake();
		// The panel hears last, so a split bar it opens is not hidden by the split bar's own
		// listener.
		_adapter.AddListener(_armyStats);
		_adapter.AddListener(_splitBar);
		_adapter.AddListener(this);
	}

	public void SetArmy(ArmyController army)
	{
		_adapter.SetArmy(army);
	}

	public ArmyController GetArmy()
	{
		return _adapter.GetArmy();
	}

	public void HideExtendedInfo()
	{
		_armyStats.Close();
	}

	public void HideSplitBar()
	{
		_splitBar.Hide();
	}

	/// <summary>
	/// The blockers behind the stats and the split bar cover the whole screen.
	/// </summary>
	public void OnChangeResolution(Vector2 resolution)
	{
		_armyStats._blocker.GetComponent<RectTransform>().sizeDelta = resolution;
		_splitBar._blocker.GetComponent<RectTransform>().sizeDelta = resolution;
	}

	public void OnClickItem(ArmyController.ArmyUnit unit, bool isLong)
	{
		// While the stats are open the stats controller itself shows the clicked stack.
		if (isLong && !_armyStats.gameObject.activeSelf) {
			_armyStats.Open(unit._desc);
		}
	}

	public void OnDragStart() {}

	public void OnMoveUnit(ArmyController.ArmyUnit unit, int from, int to)
	{
		if (unit._desc._count > 1) {
			_splitBar.Show(unit._desc, from, to);
		}
	}

	public void OnSwapUnits(ArmyController.ArmyUnit srcUnit, ArmyController.ArmyUnit dstUnit) {}
}
