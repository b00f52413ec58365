/*
 * Lets an object turn its raycast targets on or off with one call.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public interface IRayCastTargets
{
	void SetRaycastTargets(bool value);
}
