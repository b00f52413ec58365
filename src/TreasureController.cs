using UnityEngine;
using System.Xml;

public class TreasureController : ResourceController
{
  /// <summary>
  /// Artifact in the treasure.
  /// </summary>
  private Artifact _artifact;

  /// <summary>
  /// If the treasure has no artifact it may be destroyed
  /// </summary>
  public override bool CanDestroy()
  {
    // A treasure still holding an artifact is kept on the map even once the gold is taken.
    return(_artifact == null);
  }

  /// <summary>
  /// Announces resources and artifact if exists
  /// </summary>
  /// <param name="visitor">Visitor.</param>
  public override void AnnounceResources(ArmyController visitor)
  {
    // there is an artifact
    if (_artifact != null)
    {
      if (visitor.HasHero())
      {
        // and we have hero here
        // so show gold and artifact info
        Modals.Open(ResourceWindow.CreateTreasure(_gold, _artifact, delegate ()
        {
          // With a hero the resources are granted only when the window calls back, not straight
          // away.
          AddResources(visitor);
        }));

        return;
      }
      else
      {
        // notice the owner that hero required
        visitor.GetOwner().AddNews("There is artifact in the treasure, but only heroes can pick it up.", null);
      }
    }

    AddResources(visitor);
  }

  /// <summary>
  /// Overrided to add an artifact too.
  /// </summary>
  /// <param name="visitor">Visitor.</param>
  public override void AddResources(ArmyController visitor)
  {
    if (_artifact != null && visitor.HasHero())
    {
      HeroStats hero = visitor.GetHero() as HeroStats;

      hero.AddArtifact(_artifact);
      // Cleared after it is given, so a second visit cannot hand the same artifact out again.
      _artifact = null;
    }

    base.AddResources(visitor);
  }

  protected override void SerializeBase(XmlWriter writer)
  {
    base.SerializeBase(writer);

    // An empty element stands for no artifact, and DeserializeChildNode reads it back that way.
    writer.WriteElementString("artifact", _artifact != null ? _artifact.Name : string.Empty);
  }

  protected override void DeserializeChildNode(XmlNode node)
  {
    if (node.Name == "artifact" && node.InnerText != string.Empty)
    {
      _artifact = ConfigStatsProvider.GetArtifact(node.InnerText);
    }
    else
    {
      base.DeserializeChildNode(node);
    }
  }

}
