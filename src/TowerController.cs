using UnityEngine;

/// <summary>
/// A tower of a town's walls, built on a battle hex; a ranged unit standing on it gets the range
/// bonus, and a bonus above 2 counts as shooting from higher ground.
/// </summary>
public class TowerController : GameObjectController {
	public int _rangeBonus = 3;
}
