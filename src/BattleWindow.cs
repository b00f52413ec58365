using ArmyPanel;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Opened when two armies meet and a human plays one side: the tactical battle, a resolved
/// result, or, for a human attacker, a retreat to the hex it came from.
/// </summary>
public class BattleWindow : ModalWindow
{
	public Transform _attackerUnits;
	public Transform _defenderUnits;
	public Text _chance;
	public GameObject _retreatButton;

	private GameController _game;
	private ArmyController _attackers;
	private ArmyController _defenders;
	private HexagonController _retreatHex;

	public static BattleWindow Create(GameController game, ArmyController attackers, ArmyController defenders, HexagonController retreatHex)
	{
		BattleWindow window = CreateModal<BattleWindow>("battleWindowPrefab");
		window._game = game;
		window._attackers = attackers;
		window._defenders = defenders;
		window._retreatHex = retreatHex;

		window._mainText.text = attackers.GetOwner().GetName() + " vs " + defenders.GetOwner().GetName();
		window._chance.text = Mathf.RoundToInt(100f * ArmyController.VictoryChance(attackers, defenders)) + "%";
		window._retreatButton.SetActive(attackers.GetOwner().IsHuman() && retreatHex != null);
		ShowUnits(attackers, window._attackerUnits);
		ShowUnits(defenders, window._defenderUnits);

		return window;
	}

	private static void ShowUnits(ArmyController army, Transform slots)
	{
		for (int i = 0; i < slots.childCount; i++) {
			ArmyController.ArmyUnit unit = army.GetArmyUnit(i);
			if (unit != null) {
				UnitItem.Create(unit, slots.GetChild(i));
			}
		}
	}

	public void OnBattle()
	{
		Close();
		_game.StartBattle(_attackers, _defenders);
	}

	/// <summary>
	/// Resolved as a battle of two computer players is.
	/// </summary>
	public void OnAutoResolve()
	{
		Close();
		WorldUIController.AutoResolveBattle(_attackers, _defenders);
		_game.OnBattleEnd(_attackers, _defenders);
	}

	public void OnRetreat()
	{
		Close();
		_attackers.SetField(_retreatHex.gameObject, true);
	}
}
