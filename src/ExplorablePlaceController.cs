/*
 * Base for places that can be explored once. A human visitor sees the exploration window, or a
 * news line if the place was already explored. Computer players explore at once. GetReward marks
 * the place explored, and that flag is saved as an attribute.
 */
using System.Xml;

public class ExplorablePlaceController : VisitablePlaceController
{
    protected bool _explored;

    public virtual string GetMainText()
    {
        return string.Empty;
    }

    public virtual string GetInfoText()
    {
        return string.Empty;
    }

    public virtual void Explore(OwnedObjectController visitor)
    {
    }

    public override bool OnVisit(OwnedObjectController visitor)
    {
        PlayerController player = visitor.GetOwner();
        if (player.IsHuman())
        {
            if (_explored)
            {
                player.AddNews("你来晚了，这个地方已经被探索过了.", player);
            } else
            {
                Modals.Open(ExplorationWindow.Create(this, visitor));
            }
        } else
        {
            // Computer players skip the window and explore directly. This branch returns false,
            // while the human branch returns true.
            Explore(visitor);
            return false;
        }

        return true;
    }

    public virtual void GetReward(Reward reward)
    {
        _explored = true;
    }

    protected override void SerializeBase(XmlWriter writer)
    {
        base.SerializeBase(writer);
        writer.WriteAttributeString("explored", _explored.ToString());
    }

    public override void Deserialize(XmlNode node, MapController map)
    {
        base.Deserialize(node, map);
        // The current value is passed as the default for when the attribute is read.
        _explored = XmlHelper.GetAttrBool(node, "explored", _explored);
    }
}
