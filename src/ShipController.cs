/*
 * A boat that an army boards by moving onto it, unless the army already has MoveOnWater. It tracks
 * move points up to 12: Exhaust spends them and Refresh restores the maximum. Placing it registers
 * it with the world map as a resource. Its move points are saved as an attribute.
 */
using System.Xml;
using UnityEngine;

public class ShipController : GameObjectController
{
    private int _movePoints;
    private int _maxMovePoints = 12;

    public ShipController()
    {
        // Starts full; Deserialize later overwrites this with the saved value.
        Refresh();
    }

    public int GetMoves()
    {
        return _movePoints;
    }

    public int GetMaxMoves()
    {
        return _maxMovePoints;
    }

    public void Exhaust(int num)
    {
        _movePoints -= num;
    }

    public void Refresh()
    {
        _movePoints = _maxMovePoints;
    }

    public static ShipController Create(Transform parent)
    {
        GameObject o = UnityHelper.CreatePrefab("worldMap/resources/shipPrefab", parent);
        return o.GetComponent<ShipController>();
    }

    public override bool OnMovedOn(GameObjectController visitor)
    {
        ArmyController army = visitor.GetComponent<ArmyController>();
        if (army && !army.HasPassive<MoveOnWater>())
        {
            army.SetShip(this);
            // After the army takes the ship, the hex's BasedBy reference is cleared.
            Hex.BasedBy = null;
        }

        return false;
    }

    public override bool SetField(GameObject hexagon, bool ignoreMovingOn = false)
    {
        bool replaced = base.SetField(hexagon, ignoreMovingOn);
        WorldHexagonController hex = hexagon ? hexagon.GetComponent<WorldHexagonController>() : null;
        WorldMapController map = hex ? hex.GetWorldMap() : null;
        map.AddResource(this);
        return replaced;
    }

    public override void Serialize(XmlWriter writer)
    {
        writer.WriteStartElement("resource");
        base.Serialize(writer);
        writer.WriteAttributeString("movePoints", _movePoints.ToString());
        writer.WriteEndElement();
    }

    public override void Deserialize(XmlNode node, MapController map)
    {
        base.Deserialize(node, map);
        // If the attribute is missing, the ship gets the full 12 points.
        _movePoints = XmlHelper.GetAttrInt(node, "movePoints", _maxMovePoints);
    }
}
