using System.Collections.Generic;
using ArmyPanel;
using UnityEngine;

/// <summary>
/// Shows an army's stacks in its child slots, one slot per army index, and carries drags and
/// clicks over to the army, telling its listeners of each change.
/// </summary>
public class ArmyAdapter : DragAndDrop.Adapter
{
	private ArmyController _army;
	private List<IArmyAdapterListener> _listeners = new List<IArmyAdapterListener>();

	public void AddListener(IArmyAdapterListener listener)
	{
		_listeners.Add(listener);
	}

	public ArmyController GetArmy()
	{
		return _army;
	}

	/// <summary>
	/// A null army leaves every slot empty.
	/// </summary>
	public void SetArmy(ArmyController army)
	{
		_army = army;

		for (int i = 0; i < transform.childCount; i++) {
			Transform slot = transform.GetChild(i);
			UnityHelper.DestroyChildren(slot);

			ArmyController.ArmyUnit unit = army ? army.GetArmyUnit(i) : null;
			if (unit != null) {
				UnitItem.Create(unit, slot, this, true);
			}
		}
	}

	/// <summary>
	/// A click marks the stack as moving with the army or staying behind.
	/// </summary>
	public void ClickItem(ArmyController.ArmyUnit unit)
	{
		_army.ActivateUnit(unit, !unit._isActive);
		foreach (IArmyAdapterListener listener in _listeners) {
			listener.OnClickItem(unit, false);
		}
	}

	public void OnLongClick(UnitItem item)
	{
		foreach (IArmyAdapterListener listener in _listeners) {
			listener.OnClickItem(item.GetUnit(), true);
		}
	}

	public override void OnDragStart(DragAndDrop.Item item)
	{
		foreach (IArmyAdapterListener listener in _listeners) {
			listener.OnDragStart();
		}
	}

	public override void MoveItem(DragAndDrop.Item item, DragAndDrop.Slot from, DragAndDrop.Slot to)
	{
		base.MoveItem(item, from, to);

		ArmyController.ArmyUnit unit = _army.RemoveUnit(from.GetIndex());
		_army.SetUnit(unit, to.GetIndex());

		foreach (IArmyAdapterListener listener in _listeners) {
			listener.OnMoveUnit(unit, from.GetIndex(), to.GetIndex());
		}
	}

	/// <summary>
	/// A stack dropped on another of its type joins it, as a move of its units that the split bar
	/// can share out again.
	/// </summary>
	public override void SwapItems(DragAndDrop.Item item1, DragAndDrop.Slot slot1, DragAndDrop.Item item2, DragAndDrop.Slot slot2)
	{
		ArmyController.ArmyUnit target = _army.GetArmyUnit(slot2.GetIndex());
		if (UnitStats.EqualType(_army.GetUnit(slot1.GetIndex()), target._desc)) {
			target._desc.AddUnit(_army.RemoveUnit(slot1.GetIndex())._desc);
			Destroy(item1.gameObject);
			foreach (IArmyAdapterListener listener in _listeners) {
				listener.OnMoveUnit(target, slot1.GetIndex(), slot2.GetIndex());
			}
			return;
		}

		base.SwapItems(item1, slot1, item2, slot2);

		ArmyController.ArmyUnit unit1 = _army.RemoveUnit(slot1.GetIndex());
		ArmyController.ArmyUnit unit2 = _army.RemoveUnit(slot2.GetIndex());
		_army.SetUnit(unit1, slot2.GetIndex());
		_army.SetUnit(unit2, slot1.GetIndex());

		foreach (IArmyAdapterListener listener in _listeners) {
			listener.OnSwapUnits(unit1, unit2);
		}
	}
}
