/*
 * Marker passive with no logic of its own beyond the base passive.
 */
using UnityEngine;

class GuidedArrows : PassiveAbility
{
	public GuidedArrows() : base()
	{
	}
}
