/*
 * Ruins that only an army with a hero may enter. Exploring starts a battle against a six-unit
 * undead garrison owned by the independents. The garrison's reward comes back here and gains 500
 * gold and the stored artifact; the artifact name is then cleared so it is given only once. The
 * name is saved as a child element and read back from the first child.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class RuinsController : ExplorablePlaceController
{
    private string _artifact = string.Empty;
    private int _gold = 500;

    public override string GetMainText()
    {
        return "Ancient ruins.";
    }

    public override string GetInfoText()
    {
        return "废墟隐藏着财宝，但无论谁进来，都会受到危险的威胁.";
    }

    private ArmyController GetGarrison(PlayerController independents)
    {
        List<UnitStats> stats = new List<UnitStats>();
        stats.Add(UnitStats.Create("neutral", "SkeletonWarrior"));
        stats.Add(UnitStats.Create("undead", "SkeletonArcher"));
        stats.Add(UnitStats.Create("undead", "Necromancer"));
        stats.Add(UnitStats.Create("undead", "Necromancer"));
        stats.Add(UnitStats.Create("undead", "SkeletonArcher"));
        stats.Add(UnitStats.Create("neutral", "SkeletonWarrior"));
        // The garrison reports this place's hex as its own and forwards its reward to GetReward
        // below.
        return GarrisonArmy.Create(stats, this , independents);
    }

    public override bool OnVisit(OwnedObjectController visitor)
    {
        ArmyController army = visitor as ArmyController;
        if (!army.HasHero())
        {
            PlayerController player = army.GetOwner();
            army.GetOwner().AddNews("你没有英雄不能进去.", player);
            return false;
        }
        return base.OnVisit(visitor);
    }

    public override void Explore(OwnedObjectController visitor)
    {
        ArmyController army = visitor as ArmyController;

        GameController game = GetComponentInParent<GameController>();
        ArmyController garrison = GetGarrison(game.GetIndependents());

        // The reward comes later, through the garrison, rather than from this call.
        game.StartBattle(army, garrison);
    }

    public override void GetReward(Reward reward)
    {
        base.GetReward(reward);
        reward.AddGold(_gold);
        // The artifact is looked up by its stored name; after the first reward, that name is
        // empty.
        reward.AddArtifact(ConfigStatsProvider.GetArtifact(_artifact));
        _artifact = string.Empty;
    }

    protected override void SerializeBase(XmlWriter writer)
    {
        base.SerializeBase(writer);
        writer.WriteElementString("artifact", _artifact);
    }

    public override void Deserialize(XmlNode node, MapController map)
    {
        base.Deserialize(node, map);
        _artifact = node.FirstChild.InnerText;
    }
}
