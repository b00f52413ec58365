/*
 * A player-owned mine that yields 50 a day of its one resource type and 0 of any other. On a
 * change of owner, it registers with the new player before the base ownership logic runs. It saves
 * as a mine element with its type.
 */
using System.Xml;

public class MineController : OwnedObjectController
{
    public ResourceType _name;

    public int DayIncome(ResourceType type)
    {
        return _name == type ? 50 : 0;
    }

    public override void SetOwner(PlayerController player)
    {
        // This runs before the base check for a repeated owner, so AddMine is called even when the
        // owner doesn't change.
        player.AddMine(this);
        base.SetOwner(player);
    }

    public override void Serialize(XmlWriter writer)
    {
        writer.WriteStartElement("mine");
        base.Serialize(writer);
        writer.WriteAttributeString("type", _name.ToString());
        writer.WriteEndElement();
    }
}
