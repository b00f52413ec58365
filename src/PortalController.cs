/*
 * Teleports an army that steps onto the portal to a linked target hex. If a friendly army already
 * there can't absorb the mover, the move is refused with a message. Otherwise teleport effects
 * play at both ends, and a TransportAction with a 1.1-second delay replaces the current UI action.
 * On load, the portal links its own hex to the target through a proxy on the side it faces.
 */
using System.Xml;
using UnityEngine;

public class PortalController : PlaceController
{
    private WorldHexagonController _target;

    public WorldHexagonController GetTarget()
    {
        return _target;
    }

    public override bool OnMovedOn(GameObjectController visitor)
    {
        ArmyController army = visitor as ArmyController;
        ArmyController targetArmy = _target.OccupiedBy as ArmyController;
        if (targetArmy && targetArmy.GetOwner() == army.GetOwner() && !targetArmy.CanAbsorb(army))
        {
            army.GetOwner().AddNews("Army cannot be joined with the one on other side of portal.", null);
            // Returns true after a refusal, and false once the transport has been started.
            return true;
        }

        CreateEffect(transform, "teleport", 3f);
        CreateEffect(_target.transform, "teleport", 3f);

        GameController game = transform.root.GetComponent<GameController>();
        WorldUIController ui = game._ui as WorldUIController;

        TransportAction action = new TransportAction(ui, army, _target, 1.1f);
        ui.StopAction();
        ui.SetAction(action);

        return false;
    }

    protected override void SerializeBase(XmlWriter writer)
    {
        base.SerializeBase(writer);
        writer.WriteStartElement("target");
        writer.WriteAttributeString("x", _target.GetX().ToString());
        writer.WriteAttributeString("y", _target.GetY().ToString());
        writer.WriteEndElement();
    }

    public override void Deserialize(XmlNode node, MapController map)
    {
        base.Deserialize(node, map);
        _target = DeserializeHex(node.SelectSingleNode("target"), map) as WorldHexagonController;
        WorldHexagonController hex = Hex as WorldHexagonController;

        // Turns the facing into a hex side. Yaw 0 gives 1/60=0, plus 4 is side 4. Yaw 180 gives
        // 181/60=3, plus 4 is 7, and 7 % 6 is side 1. The +1 stops angles such as 59.9 dropping a
        // whole side.
        int dir = (int)((transform.rotation.eulerAngles.y + 1f) / 60f) + 4;
        hex.SetProxy(dir % 6, _target);
    }
}
