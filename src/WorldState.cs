using UnityEngine;

/// <summary>
/// World state: world cameras's position and hint state.
/// </summary>
public class WorldState
{
    public Vector3 _cameraPosition;
    public MovingUnitController _selectedArmy;
  
    public bool _isNight;
  
    public WorldState()
    {
    }

    public void Reset()
    {
        this._cameraPosition = Vector3.zero;
        this._selectedArmy = null;
        this._isNight = false;
    }
}
