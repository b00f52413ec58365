/*
 * A scroll pickup that teaches a spell. A human sees a scroll window whose confirm callback
 * collects it. Collecting adds the spell, and posts news only when AddSpell returns true. It then
 * goes on to the base gold and destroy logic. The spell name is saved as a child element and
 * restored only when it isn't empty.
 */
using System.Xml;
using UnityEngine;

public class ScrollsController : ResourceController
{
    private MagicAbility _spell;

    public override void AnnounceResources(ArmyController visitor)
    {
        // With no spell set, a human visit opens nothing and the scroll stays where it is.
        if (_spell != null)
        {
            Modals.Open(ResourceWindow.CreateScroll(_spell, () => {
                AddResources(visitor);
            }));
        }
    }

    public override void AddResources(ArmyController visitor)
    {
        PlayerController player = visitor.GetOwner();
        if (player.AddSpell(_spell))
        {
            player.AddNews("你已经学习了 " + _spell.Name + " 法术.", player);
        }
        base.AddResources(visitor);
    }

    protected override void SerializeBase(XmlWriter writer)
    {
        base.SerializeBase(writer);
        writer.WriteElementString("spell", _spell != null ? _spell.Name : string.Empty);
    }

    protected override void DeserializeChildNode(XmlNode node)
    {
        if (node.Name == "spell" && node.InnerText != string.Empty)
        {
            _spell = ConfigStatsProvider.GetSpell(node.InnerText);
        }
        else
        {
            base.DeserializeChildNode(node);
        }
    }
}
