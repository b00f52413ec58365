/*
 * Marker passive; FrightenedPassive returns at once without fleeing for units holding it.
 */
using UnityEngine;

class Fearless : PassiveAbility
{
	public Fearless() : base()
	{
	}
}
