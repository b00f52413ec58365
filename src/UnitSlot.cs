/*
 * Drag-and-drop slot that also finds the ArmyAdapter on its parent and exposes that adapter's
 * army.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UnitSlot : DragAndDrop.Slot
{
	private ArmyAdapter _adapter;

	public override void Awake()
	{
		base.Awake();
		_adapter = transform.parent.GetComponent<ArmyAdapter>();
	}

	public ArmyController GetArmy() { return _adapter.GetArmy(); }
}
