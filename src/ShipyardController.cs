/*
 * A shipyard whose visit only shows a message that no ship can be built. On load, it finds a
 * landing hex beside itself: it rotates the fixed cube offset (-1, 1, 0) by its own yaw and adds
 * that to its cube position. PurchaseShip spawns a ship on that hex.
 */
using System.Xml;
using UnityEngine;

public class ShipyardController : VisitablePlaceController
{
    private HexagonController _landingHexagon;
    private int3 _landingField = new int3(-1, 1, 0);

    public override bool OnVisit(OwnedObjectController visitor)
    {
        Modals.Open(EventWindow.Create(
            "Shipyard",
            "This shipyard is currently out of material and cannot construct ship right now."
        ));
        return true;
    }

    public void PurchaseShip()
    {
        ShipController ship = ShipController.Create(_landingHexagon.transform);
        ship.transform.rotation = Quaternion.FromToRotation(ship.transform.position, transform.position);
    }

    public override void Deserialize(XmlNode node, MapController map)
    {
        base.Deserialize(node, map);
        // Rotation and addition are done in cube coordinates, then the result is converted back to
        // offset x and y for the map lookup.
        int3 ring = MapController.RotateCubeRight(_landingField, (int)transform.localRotation.eulerAngles.y);
        int3 cube = MapController.OffsetToCube(Hex.GetX(), Hex.GetY());
        int2 offset = MapController.CubeToOffset(cube + ring);
        _landingHexagon = map.GetHex(offset.x, offset.y);
    }
}
