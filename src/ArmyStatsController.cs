/*
 * Hosts one reusable unit stats window inside this object, shown over a blocker button. Open wires
 * the blocker to close the window, and Close unwires the blocker and hides both. Clicking an army
 * item swaps the unit shown.
 */
using ArmyPanel;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ArmyStatsController : MonoBehaviour, IArmyAdapterListener
{
	public ArmyPanelController _armyPanel;
	public Button              _blocker;

	private UnitStatsWindow _statsWindow;
	private UnityAction     _listener;

	public void Awake()
	{
		// Created once and reused; its close callback asks the army panel to hide extended info.
		_statsWindow = UnitStatsWindow.Create(null, new CallbackWindow.Callback( () => { _armyPanel.HideExtendedInfo(); } ), false );
		_statsWindow.transform.SetParent( transform );
		_statsWindow.transform.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
		gameObject.SetActive( false );

		// Kept in a field so that RemoveListener in Close gets the same delegate that Open added.
		_listener = _statsWindow.Close;
	}

	public void OnClose()
	{
		_statsWindow.Close();
	}

	public void Open( UnitStats unit )
	{
		_blocker.onClick.AddListener( _listener );
		_blocker.gameObject.SetActive( true );
		gameObject.SetActive( true );

		_statsWindow.SetUnit( unit );
		_statsWindow.Open();
	}

	public void Close()
	{
		_blocker.onClick.RemoveListener( _listener );
		_blocker.gameObject.SetActive( false );
		gameObject.SetActive( false );
	}

	public void OnClickItem( ArmyController.ArmyUnit unit, bool isLong )
	{
		_statsWindow.SetUnit( unit._desc );
	}

	public void OnDragStart() {}

	public void OnMoveUnit(ArmyController.ArmyUnit unit, int from, int to) {}

	public void OnSwapUnits(ArmyController.ArmyUnit srcUnit, ArmyController.ArmyUnit dstUnit) {}
}
