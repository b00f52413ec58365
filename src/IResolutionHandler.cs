/*
 * Implemented by objects that are told about a new screen resolution as a Vector2.
 */
using UnityEngine;

public interface IResolutionHandler {

	void OnChangeResolution( Vector2 resolution );
}
