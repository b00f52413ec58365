/*
 * AI override for a timed fear buff. On its turn, a frightened unit tries to move directly away
 * from the average position of the next player's units, and it is exhausted afterwards. Units with
 * Fearless, or units that can neither attack nor move, return true without acting. If the base
 * think returns false, that result is passed on.
 */
using System;
using UnityEngine;

class FrightenedPassive : BuffPassive
{
	public FrightenedPassive() : base()
	{
	}
	
	// Overriden
	public override bool OnBattleThink(BattleUIController ui, BattleUnitController unit)
	{
		if (unit.HasPassive<Fearless>())
		{
			return true;
		}
		
		if (!unit.CanAttack() && !unit.CanMove())
		{
			return true;
		}
		
		if (!base.OnBattleThink(ui, unit))
			return false;
		
		PlayerController enemy = ui.NextPlayer();
		int2 center = new int2();
		foreach (Transform child in enemy._battleUnits.transform)
		{
			BattleUnitController eunit = child.GetComponent<BattleUnitController>();
			center += eunit.Hex.GetCoords();
		}
		
		int count = enemy._battleUnits.transform.childCount;
		// Integer division gives the average: units at (3,4) and (6,9) sum to (9,13), giving the
		// center (4,6).
		center = new int2(center.x/count, center.y/count);
		
		// Obtain normalized vector
		Vector2 dir = new Vector2(unit.Hex.GetX() - center.x, unit.Hex.GetY() - center.y);
		dir.Normalize();
		
		// Find left tile to instead with new normalized vector
		HexagonController hex = null;
		// Offsets truncate toward zero and shrink from the full move count. With 3 moves and
		// direction (0.6, 0.8), it tries (1,2), then (1,1), then (0,0).
		for (int move = unit.Moves; hex == null && move > 0; move--)
		{
			int2 runto = unit.Hex.GetCoords() + new int2((int)(move*dir.x), (int)(move*dir.y));
			HexagonController candidate = ui._playground.GetHex(runto);
			if (candidate != null && candidate.CanPassThrough(unit, false))
			{
				hex = candidate;
			}
		}
		
		// Found a place to go
		if (hex != null)
		{
			Path path = ui._playground.FindPath(unit, hex.gameObject, Path.PathType.MOVE, false);
			if (path != null)
			{
				// Exhaustion is deferred to the action's completion callback, so the unit is
				// marked used only after the move plays.
				ui.SetAction(new MoveAction(unit, path), state => { unit.ExhaustByAttack(); });
				return false;
			}
		}
		
		// Just stand there
		unit.ExhaustByAttack();
		return true;
	}
}
