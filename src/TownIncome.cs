/*
 * Scales the configured gold or mana income by the player's town count: 3 towns at 5 gold give 15.
 */
using UnityEngine;

class TownIncome : PassiveAbility
{
	public TownIncome()
		: base()
	{
	}
	
	public override int GetIncome(PlayerController player, ResourceType resource)
	{
		return player.GetTownsCount()*base.GetIncome(player, resource);
	}
}
