using ArmyPanel;
using UnityEngine;

/// <summary>
/// Shows an army of another player: its owner and its stacks; a stack opens its stats.
/// </summary>
public class ArmyPropertyWindow : ModalWindow
{
	public Transform _units;

	public static ArmyPropertyWindow Create(ArmyController army)
	{
		ArmyPropertyWindow window = CreateModal<ArmyPropertyWindow>("armyPropertyWindowPrefab");
		window._mainText.text = army.GetOwner().GetName();
		window._breakable = true;

		for (int i = 0; i < window._units.childCount; i++) {
			ArmyController.ArmyUnit unit = army.GetArmyUnit(i);
			if (unit != null) {
				UnitItem.Create(unit, window._units.GetChild(i));
			}
		}

		return window;
	}

	public void OnClose()
	{
		Close();
	}
}
