/*
 * A map pickup that is collected when an army moves onto it. Human players go through
 * AnnounceResources, which collects at once here and which subclasses can override to ask first.
 * Other players collect directly. Collecting pays any gold, sets it to zero and destroys the
 * object if CanDestroy allows. It has no flag, saves as a resource element, and hands each child
 * node to DeserializeChildNode on load.
 */
using System.Xml;
using UnityEngine;

public class ResourceController : OwnedObjectController
{
    public int _gold;

    public override bool IsStaticObject()
    {
        return true;
    }

    public virtual bool CanDestroy()
    {
        return true;
    }

    protected override bool NeedFlag()
    {
        return false;
    }

    public override bool OnMovedOn(GameObjectController visitor)
    {
        ArmyController army = visitor as ArmyController;
        PlayerController player = army.GetOwner();

        // Armies with no owner collect nothing.
        if (!player)
        {
            return false;
        }

        if (player.IsHuman())
        {
            AnnounceResources(army);
        } else
        {
            AddResources(army);
        }
        return base.OnMovedOn(visitor);
    }

    public virtual void AnnounceResources(ArmyController visitor)
    {
        AddResources(visitor);
    }

    public virtual void AddResources(ArmyController visitor)
    {
        if (_gold > 0)
        {
            visitor.GetOwner().AddGold(_gold);
        }
        // Set to zero so a resource that isn't destroyed can't pay out twice.
        _gold = 0;
        if (CanDestroy())
        {
            Destroy(gameObject);
        }
    }

    protected virtual void SerializeBase(XmlWriter writer)
    {
        base.Serialize(writer);
    }

    public override void Serialize(XmlWriter writer)
    {
        writer.WriteStartElement("resource");
        SerializeBase(writer);
        writer.WriteEndElement();
    }

    protected virtual void DeserializeChildNode(XmlNode node)
    {

    }

    public override void Deserialize(XmlNode node, MapController map)
    {
        base.Deserialize(node, map);
        foreach (XmlNode child in node)
        {
            DeserializeChildNode(child);
        }
    }
}
