using UnityEngine;

/// <summary>
/// A battle unit that is part of a town's fortification: it can be attacked, blocks ranged shots
/// even next to the shooter, and does not count when deciding who won.
/// </summary>
public class FortificationController : BattleUnitController {
	public override bool ExcludeFromWinCheck() {
		return true;
	}

	/// <summary>
	/// Placed on hex among the player's battle units; unlike a unit it gets no cursor.
	/// </summary>
	public static T Create<T>(UnitStats stats, HexagonController hex, PlayerController player) where T : FortificationController {
		T res = UnityHelper.CreateObject<T>(player._battleUnits, stats.Name);
		res.SetUnitStats(stats);
		res.SetModel(stats.UnitFaction, stats.Name);
		res.SetField(hex.gameObject, false);
		res.SetOwner(player);
		res.Refresh();
		return res;
	}
}
