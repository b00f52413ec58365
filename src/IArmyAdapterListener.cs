/// <summary>
/// Receives item clicks, drag starts, unit moves between slot indices and unit swaps from an army
/// list.
/// </summary>
public interface IArmyAdapterListener
{
	void OnClickItem (ArmyController.ArmyUnit unit, bool isLong);
	void OnDragStart ();
	void OnMoveUnit (ArmyController.ArmyUnit unit, int from, int to);
	void OnSwapUnits (ArmyController.ArmyUnit srcUnit, ArmyController.ArmyUnit dstUnit);
}
