/*
 * Marker passive whose GetBonus always returns a fixed bonus of 1.
 */
using UnityEngine;

class ProductionBonus : PassiveAbility
{
	public ProductionBonus() : base()
	{
	}
	
	public int GetBonus()
	{
		return 1;
	}
}
