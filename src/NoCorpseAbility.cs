/*
 * Marker passive; RaiseDeadPassive never fires on a unit holding it.
 */
using UnityEngine;

class NoCorpseAbility : PassiveAbility
{
	public NoCorpseAbility() : base()
	{
	}
}
