/*
 * Rebuilds the army list from the children of the player's army transform. Each row shows the main
 * unit's icon and title, and its button passes the row's index to OnSelectArmy, which looks the
 * army up in _armyList.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Side list of the current player's armies; picking one selects it and moves the camera to it.
/// </summary>
public class KingdomPanelController : PanelController
{
	public Transform _armies;

	private List<ArmyController> _armyList = new List<ArmyController>();

	public void RecreateArmies(PlayerController player)
	{
		UnityHelper.DestroyChildren(_armies);
		_armyList.Clear();

		foreach (Transform child in player._armies) {
			ArmyController army = child.GetComponent<ArmyController>();
			UnitStats unit = army.GetMainUnit();

			GameObject item = UnityHelper.CreatePrefab("gui/kingdomPanel/armyPrefab", _armies);
			item.transform.Find("icon").GetComponent<Image>().sprite = UnityHelper.LoadSprite("icons/units/" + unit.Name);
			item.transform.Find("name").GetComponent<Text>().text = unit.Title;

			// Taken before the add, so the index is the army's position in _armyList.
			int index = _armyList.Count;
			item.GetComponent<Button>().onClick.AddListener(() => OnSelectArmy(index));
			_armyList.Add(army);
		}
	}

	public void OnSelectArmy(int index)
	{
		_gui.SelectUnit(_armyList[index].gameObject, true);
	}
}
