/*
 * Type marker passive, hidden from the GUI, with no behaviour of its own.
 */
using UnityEngine;

class SummonedType : UnitTypePassive
{
	public SummonedType()
		: base()
	{
	}
}
