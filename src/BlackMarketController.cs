/*
 * Sells up to three artifacts, at twice their price, to human-owned armies that have a hero. A
 * human visit opens the shop window, or posts news if the army has no hero. BuyArtifact charges
 * gold, gives the artifact to the hero and blanks its slot. Slots are saved in order as one
 * artifact element each, with empty text for blank slots.
 */
using System.Collections.ObjectModel;
using System.Xml;
using UnityEngine;

public class BlackMarketController : VisitablePlaceController
{
    private Artifact[] _artifacts = new Artifact[3];
    /// <summary>
    /// For example, an artifact priced 150 sells for 300; the int cast drops any fraction.
    /// </summary>
    private float _priceMultiplier = 2f;

    public override bool OnVisit(OwnedObjectController visitor)
    {
        ArmyController army = visitor as ArmyController;
        PlayerController player = visitor.GetOwner();
        // Only a human owner gets the window or the message; any other visitor returns false.
        if (player && player.IsHuman())
        {
            if (army.HasHero())
            {
                Modals.Open(BlackMarketWindow.Create(this, army));
            } else
            {
                player.AddNews("You can't visit black market without hero.", player);
            }
            return true;
        }
        return false;
    }

    public ReadOnlyCollection<Artifact> GetArtifacts()
    {
        return new ReadOnlyCollection<Artifact>(_artifacts);
    }
                                  
    public int GetArtifactPrice(Artifact artifact)
    {
        return (int)(artifact.GetPrice() * _priceMultiplier);
    }

    public bool BuyArtifact(Artifact artifact, ArmyController visitor)
    {
        PlayerController player = visitor.GetOwner();
        int price = GetArtifactPrice(artifact);
        // If the player can't afford it, it returns false before any gold is taken or the hero
        // changes.
        if (player.GetGold() < price)
        {
            return false;
        }
        player.AddGold(-price);

        HeroStats hero = visitor.GetHero() as HeroStats;
        hero.AddArtifact(artifact);

        // Compares references and clears every slot that holds this artifact, so one purchase
        // removes duplicates in several slots.
        for (int i = 0; i < _artifacts.Length; i++)
        {
            if (_artifacts[i] == artifact)
            {
                _artifacts[i] = null;
            }
        }
        return true;
    }

    protected override void SerializeBase(XmlWriter writer)
    {
        base.SerializeBase(writer);
        foreach (Artifact artifact in _artifacts)
        {
            writer.WriteElementString("artifact", artifact != null ? artifact.Name : string.Empty);
        }
    }

    public override void Deserialize(XmlNode node, MapController map)
    {
        base.Deserialize(node, map);
        int i = 0;
        foreach (XmlNode child in node)
        {
            // Empty entries are skipped without advancing i, so blank slots get packed toward the
            // front of the array on load.
            if (child.InnerText != string.Empty)
            {
                _artifacts[i++] = ConfigStatsProvider.GetArtifact(child.InnerText);
            }
        }
    }
}
