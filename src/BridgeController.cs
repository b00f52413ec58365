/*
 * Bridges report a fixed altitude of 0.3.
 */
using UnityEngine;

public class BridgeController : PlaceController
{
    public override float GetAltitude()
    {
        return 0.3f;
    }
}
