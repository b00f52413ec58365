/*
 * Instantiate creates a new object of the runtime subclass, which needs a public parameterless
 * constructor, and fills it through Clone.
 */
using System;

public class DeepCopyPassive : PassiveAbility
{
	public DeepCopyPassive()
		: base()
	{
	}

	// Overriden
	public override PassiveAbility Instantiate()
	{
		PassiveAbility passive = Activator.CreateInstance(this.GetType()) as PassiveAbility;
		passive.Clone(this);
		return passive;
	}
}
