/*
 * Plain data holder that pairs an effect name with a body part and has no behaviour.
 */
using UnityEngine;


public class MeeleAttackEffect
{
	public string _name;
	public string _bodyPart;

	public MeeleAttackEffect()
	{

	}
}
