using UnityEngine;

/// <summary>
/// Battle map: a grid of battle hexes with the attackers on row 2 and the defenders on row 17,
/// army slots 0 to 5 in columns 4 to 9, and a town's gate and towers in front of the defenders.
/// </summary>
public class BattleMapController : MapController {
	public const int Width = 14;
	public const int Height = 20;

	public GameObject _battleMapHexagon;

	public override void Generate(int width, int height) {
		GenerateHexagonGrid(_battleMapHexagon, width, height, 0.7f);
	}

	/// <summary>
	/// Battle units share their army's UnitStats, so the battle's losses stay with the armies. Dead
	/// stacks stay out of the battle.
	/// </summary>
	public void CreateBattle(ArmyController attackers, ArmyController defenders) {
		Clear();
		Generate(Width, Height);
		PlaceArmy(attackers, 2);
		PlaceArmy(defenders, 17);

		TownController town = defenders.GetTown();
		if (town != null) {
			Fortify(town.GetFortificationType(), defenders.GetOwner());
		}
	}

	private void PlaceArmy(ArmyController army, int row) {
		for (int i = 0; i < ArmyController.MaxUnitCount; ++i) {
			UnitStats unit = army.GetUnit(i);
			if (unit != null && !unit.IsDead()) {
				BattleUnitController.CreateNew(unit, GetHex(4 + i, row), army.GetOwner());
			}
		}
	}

	/// <summary>
	/// A fortification type without a gate builds nothing. The gate takes its own copy of the
	/// configured stats, so its damage stays in this battle.
	/// </summary>
	private void Fortify(string type, PlayerController owner) {
		UnitStats gate = ConfigStatsProvider.GetFortification(type, "Gate");
		if (gate == null) {
			return;
		}
		FortificationController.Create<GateController>(gate.Clone(), GetHex(7, 15), owner);
		foreach (int x in new int[] { 4, 10 }) {
			UnityHelper.CreateObject<TowerController>(owner._fortification, "tower").SetField(GetHexagonObject(x, 15), false);
		}
	}
}
