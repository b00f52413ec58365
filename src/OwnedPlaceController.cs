/*
 * An owned place that adds itself to the new owner's place list before the base ownership logic
 * runs. It writes itself as a place element and by default adds 0 to town income.
 */
using System.Xml;

public class OwnedPlaceController : OwnedObjectController
{
    public override void SetOwner(PlayerController player)
    {
        player.AddPlace(this);
        base.SetOwner(player);
    }

    public override void Serialize(XmlWriter writer)
    {
        writer.WriteStartElement("place");
        base.Serialize(writer);
        writer.WriteEndElement();
    }

    public virtual float TownIncomeIncrement(ResourceType type)
    {
        return 0f;
    }
}
