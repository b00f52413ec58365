/*
 * Each new round it plays its "effect" visuals and visits every hex one step around the holder.
 * For each unoccupied hex that holds a corpse, it runs the "Raise Dead" spell effect there and
 * raises the corpse for the holder's owner when the effect calls back. It replaces the base aura
 * round logic, so no roll, added passives or heals apply.
 */
using System;
using UnityEngine;

public class NecromanticAuraPassive : AuraPassive
{
	public NecromanticAuraPassive()
		: base()
	{
	}

	public override void OnNewRound(BattleUnitController unit)
	{
		// Show effects
		foreach (Tuple<string, string> e in _effects)
		{
			if (e.First == "effect")
			{
				FX.Effect.Create(unit, e.Second, e.First);
			}
		}

		// Try to find in surroundings
		HexagonController hex = unit.Hex;
		MapController map = hex ? hex.GetMap() : null;
		if (!map)
			return;

		RaiseDeadAbility ability = ConfigStatsProvider.GetSpell("Raise Dead") as RaiseDeadAbility;
		GameController gc = unit.transform.root.GetComponent<GameController>();
		map.ForHexesAround<HexagonController>(hex, 1, hex_ =>
		{
		    if (hex_.OccupiedBy != null) return false;
		    
		    BattleHexagonController bhex = hex_ as BattleHexagonController;
		    if (bhex.GetTopCorpse() == null) return false;
			
		    ability.DoEffect(hex_.gameObject, gc._ui, () =>
		    {
			    ability.Raise(unit.GetOwner(), hex_);
		    });
		    
		    return false;
		});
	}
}
