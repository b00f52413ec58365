/*
 * Scenery on a hex, with editor flags for blocking movement, blocking ranged attacks and snapping
 * to the hex. When it is placed, only obstacles go through the base placement. The object keeps
 * its own x and z unless position alignment is set, and its height always follows the hex.
 */
using UnityEngine;

public class EnvironmentController : GameObjectController
{
    public bool _isObstacle;
    public bool _blocksRanged;
    public bool _hexAlignRotation;
    public bool _hexAlignPosition;

    public bool IsObstacle()
    {
        return _isObstacle;
    }

    public bool BlocksRangedAttacks()
    {
        return _blocksRanged;
    }

    public bool NeedHexAlignRotation()
    {
        return _hexAlignRotation;
    }

    public bool NeedHexAlignPosition()
    {
        return _hexAlignPosition;
    }

    public override bool Blocks(HexagonController hex)
    {
        if (hex == _hex)
        {
            // Only the hex it stands on is blocked by the obstacle flag; any other hex falls back
            // to the base rule.
            return _isObstacle;
        }
        return base.Blocks(hex);
    }

    public override bool BlocksRanged(HexagonController hex)
    {
        return _blocksRanged;
    }

    public override bool SetField(GameObject hexagon, bool ignoreMovingOn = false)
    {
        // Saved so that the placement can be undone for scenery that doesn't align to the hex
        // position.
        Vector3 position = transform.localPosition;
        if (IsObstacle())
        {
            base.SetField(hexagon, ignoreMovingOn);
        }
        if (!NeedHexAlignPosition())
        {
            transform.localPosition = position;
        }
        HexagonController hex = hexagon ? hexagon.GetComponent<HexagonController>() : null;
        if (hex)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, hex.GetPosition().y, transform.localPosition.z);
        }

        // Always returns false, whatever the base placement reported.
        return false;
    }
}
