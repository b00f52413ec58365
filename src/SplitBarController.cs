/*
 * Shows a split slider under a target army slot for splitting a unit stack between slots. Show
 * stores the unit and the slot indices, moves the bar under the target slot, and arms a blocker
 * that hides it. Any army panel event also hides it through the same listener.
 */
using ArmyPanel;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SplitBarController : MonoBehaviour, IArmyAdapterListener
{
	public ArmyPanelController _armyPanel;
	public Button              _blocker;

	private SplitBar       _bar;
	private UnityAction    _listener;

	private UnitStats _unit;
	private int       _fromIndex;
	private int       _toIndex;

	private void Awake()
	{
		_bar = transform.GetComponentInChildren<SplitBar>();
		_listener = _armyPanel.HideSplitBar;
	}

	public void Show( UnitStats unit, int from, int to )
	{
		_unit = unit;
		_fromIndex = from;
		_toIndex = to;

		_blocker.onClick.AddListener( _listener );
		_blocker.gameObject.SetActive( true );

		// This object's children are expected to line up with the army slot indices.
		_bar.transform.SetParent( transform.GetChild( _toIndex ) );
		_bar.transform.localPosition = new Vector3( 0, _bar.transform.localPosition.y, 0 );

		_bar.SetCount( unit._count );
		_bar.Show();
	}

	public void Hide()
	{
		_blocker.onClick.RemoveListener( _listener );
		_blocker.gameObject.SetActive( false );

		_bar.Hide();
	}

	public void OnValueChange()
	{
		// count is what the slider leaves out: a stack of 10 with the slider at 7 gives 3, passed
		// to SplitUnits with the target index first.
		int count = _unit._count - _bar.GetCount();

		ArmyController army = _armyPanel.GetArmy();
		army.SplitUnits( _toIndex, _fromIndex, count );
	}

	private void OnHide() {}

	public void OnClickItem( ArmyController.ArmyUnit unit, bool isLong ) { _listener(); }

	public void OnDragStart() { _listener(); }

	public void OnMoveUnit( ArmyController.ArmyUnit unit, int from, int to ) { _listener(); }

	public void OnSwapUnits( ArmyController.ArmyUnit srcUnit, ArmyController.ArmyUnit dstUnit ) { _listener(); }
}
