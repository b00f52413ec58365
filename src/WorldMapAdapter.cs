/*
 * Rewrites a map description XML in place before loading. It replaces "random" and "byPlayer"
 * placeholders with concrete factions, units, heroes, spells, artifacts and town titles. Adapt is
 * the public entry point. It refills static pools of town names, unused heroes and artifacts,
 * walks each player's army, town and startBonus children, and then the map's places and resources.
 * Town titles, army unit names and artifacts set by AdaptArtifact are removed from their pools, so
 * later nodes in the same pass tend to get different values. Random factions are only ever ELVES
 * or UNDEAD.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class WorldMapAdapter
{
	#region Private
    /// <summary>
    /// Both pools are keyed by (int)Faction.Enum and filled only for UNDEAD and ELVES, so lookups
    /// need one of those two factions.
    /// </summary>
    private static Dictionary<int, List<string>> _townNames = new Dictionary<int, List<string>>();
    private static Dictionary<int, List<string>> _unusedHeroes = new Dictionary<int, List<string>>();

    private static List<string> _artifacts = new List<string>();

    #region randoms
    private static string GetRandomFaction()
    {
		// Range(0, 2) yields 0 or 1, giving each of the two factions an even chance.
		Faction faction = new Faction(Random.Range(0, 2) > 0 ? Faction.Enum.ELVES : Faction.Enum.UNDEAD);
        return faction.GetName();
    }

    private static string GetRandomUnit(Faction faction, int level = 0)
    {
        List<string> names = UnitStatsProvider.GetUnitNamesList(faction, level);
        return names[Random.Range(0, names.Count)];
    }

    private static string GetRandomHero(Faction faction)
    {
        // Heroes not yet placed on the map are preferred. Once that pool is empty, any hero of the
        // faction may be picked again.
        List<string> unusedHeroes = _unusedHeroes[(int)faction.Get()];
        if (unusedHeroes.Count > 0)
        {
            return unusedHeroes[Random.Range(0, unusedHeroes.Count)];
        }
        else
        {
            List<string> heroNames = UnitStatsProvider.GetHeroNamesList(faction);
            return heroNames[Random.Range(0, heroNames.Count)];
        }
    }

    private static string GetRandomSpell(int level)
    {
        List<MagicAbility> spells = ConfigStatsProvider.GetSpellList(MagicAbility.Circle.Magic, level);
        int index = Random.Range(0, spells.Count);
        return spells[index].Name;
    }
    #endregion

    #region army
    private static void AdaptArmy(XmlNode armyNode, Faction playerFaction)
    {
        // One faction is drawn per army, so every "random" unit in the same army shares it.
        string factionName = GetRandomFaction();
        foreach (XmlNode node in armyNode.ChildNodes)
        {
            // unit type
            string faction = XmlHelper.GetAttr(node, "faction");
            if (faction == "random")
            {
                XmlHelper.SetAttr(node, "faction", factionName);
            }
            else if (faction == "byPlayer")
            {
                XmlHelper.SetAttr(node, "faction", playerFaction.GetName());
            }

            Faction unitFaction = new Faction(XmlHelper.GetAttr(node, "faction"));

            string unitType = XmlHelper.GetAttr(node, "type");
            // Nodes without a type keep their resolved faction but are not otherwise changed.
            if (unitType == null)
            {
                continue;
            }
            if (unitType == "randomHero")
            {
                XmlHelper.SetAttr(node, "type", GetRandomHero(unitFaction));
            }
            else if (unitType == "random")
            {
                XmlHelper.SetAttr(node, "type", GetRandomUnit(unitFaction));
            }
            else if (unitType == "randomLevel1")
            {
                XmlHelper.SetAttr(node, "type", GetRandomUnit(unitFaction, 1));
            }
            else if (unitType == "randomLevel2")
            {
                XmlHelper.SetAttr(node, "type", GetRandomUnit(unitFaction, 2));
            }
            else if (unitType == "randomLevel3")
            {
                XmlHelper.SetAttr(node, "type", GetRandomUnit(unitFaction, 3));
            }

            unitType = XmlHelper.GetAttr(node, "type");

            // Whatever name ends up in the node leaves the unused pool, so hand-placed heroes are
            // also withheld from later "randomHero" picks. A non-hero name is simply not found by
            // Remove.
            List<string> unusedHeroes = _unusedHeroes[(int)unitFaction.Get()];
            unusedHeroes.Remove(unitType);
        }
    }
    #endregion

    #region town
    private static List<string> GetRandomTownSpells(Faction faction)
    {
		List<string> spells = new List<string>();

        // Entry i-1 is the count for circle i, 7 spells in all. Each pick is removed from the
        // list, so no spell repeats within a circle. Each circle's list needs at least that many
        // entries.
        int[] numSpells = new int[] {3, 2, 2}; // 3 spells of circle 1, 2 spells of circle 2, 2 spells of circle 3
        for (int i = 1; i < 4; i++)
        {
			List<MagicAbility> list = ConfigStatsProvider.GetSpellList(faction.GetSpellCircle(), i);
            for (int j = 0; j < numSpells[i - 1]; j++)
            {
                int index = Random.Range(0, list.Count);
                spells.Add(list[index].Name);
                list.RemoveAt(index);
            }
        }

        return spells;
    }

    private static void AdaptTown(XmlNode townNode, Faction playerFaction)
    {
		string name = XmlHelper.GetAttr(townNode, "name");
        string factionAttr = XmlHelper.GetAttr(townNode, "faction");
        if (factionAttr == "byPlayer")
        {
            // When the player has no faction (NONE), a "byPlayer" town gets a random faction
            // instead.
            string faction = playerFaction.Get() == Faction.Enum.NONE ? GetRandomFaction() : playerFaction.GetName();
            XmlHelper.SetAttr(townNode, "faction", faction);
        }
        else if (factionAttr == "random")
        {
            string faction = GetRandomFaction();
            XmlHelper.SetAttr(townNode, "faction", faction);
        }

        factionAttr = XmlHelper.GetAttr(townNode, "faction");

        // just like unit, town may have several variations on single prefab
        if (name == "editorTownPrefab")
        {
            XmlHelper.SetAttr(townNode, "name", "townPrefab");
        }

        // spell distribution
        XmlNode spellsNode = townNode.SelectSingleNode("spells");
        // Only an empty spells element is filled, so authored spell lists are kept. The town node
        // must contain a spells element.
        if (!spellsNode.HasChildNodes)
        {
	        Faction faction = new Faction(factionAttr);
            List<string> spells = GetRandomTownSpells(faction);
            XmlDocument doc = spellsNode.OwnerDocument;
            // New elements are created in the document root's namespace so they match the existing
            // nodes.
            string uri = doc.DocumentElement.NamespaceURI;
            foreach (string spell in spells)
            {
                XmlNode node = doc.CreateNode(XmlNodeType.Element, "spell", uri);
                node.InnerText = spell;
                spellsNode.AppendChild(node);
            }
        }

        // title
        string title = XmlHelper.GetAttr(townNode, "title");
        // An empty title takes a random unused name of the town's faction. When the pool is
        // exhausted it becomes "Unknown town".
        if (title == string.Empty)
        {
			Faction faction = new Faction(factionAttr);
            List<string> names = _townNames[(int)faction.Get()];
            if (names.Count == 0)
            {
                title = "Unknown town";
            }
            else
            {
                int index = Random.Range(0, names.Count);
                title = names[index];
                names.RemoveAt(index);
            }
            
            XmlHelper.SetAttr(townNode, "title", title);
        }
    }
    #endregion

    #region resource
    private static void AdaptSpell(XmlNode node)
    {
        // rand is 1, 2 or 3, and only 3 maps to level 2, so a spell is level 2 one time in three
        // and level 1 otherwise.
        int rand = Random.Range(1, 4);
        int level = rand > 2 ? 2 : 1;

        string name = GetRandomSpell(level);
        node.InnerText = name;
    }

    private static string GetRandomArtifact()
    {
        // Returns an empty string when the pool is empty. Unlike AdaptArtifact, it does not remove
        // the pick.
        return _artifacts.Count > 0 ? _artifacts[Random.Range(0, _artifacts.Count)] : string.Empty;
    }

    private static void AdaptArtifact(XmlNode node)
    {
        // With an empty pool the node keeps its authored text.
        if (_artifacts.Count == 0)
        {
            return;
        }

        string artifact = GetRandomArtifact();
        node.InnerText = artifact;
        _artifacts.Remove(artifact);
    }

    private static void AdaptResource(XmlNode node)
    {
        foreach (XmlNode child in node.ChildNodes)
        {
            // Range(0, 10) < 2 holds for 0 and 1, so about 20% of resource artifacts are
            // re-rolled; the rest stay as authored.
            if (child.Name == "artifact" && Random.Range(0, 10) < 2)
            {
                AdaptArtifact(child);
            }
            else if (child.Name == "spell")
            {
                AdaptSpell(child);
            }
        }
    }
    #endregion

    #region place
    private static void AdaptPlace(XmlNode node)
    {
        foreach (XmlNode child in node.ChildNodes)
        {
            if (child.Name == "artifact")
            {
                AdaptArtifact(child);
            }
        }
    }
    #endregion

    #region bonus
    private static void AdaptBonus(XmlNode bonusNode)
    {
        // Only the first child of the bonus is looked at. A gold bonus is always set to 300,
        // whatever the map held.
        XmlNode node = bonusNode.FirstChild;

        if (node.Name == "gold")
        {
            node.InnerText = "300";
        }
        else if (node.Name == "spell")
        {
            node.InnerText = GetRandomSpell(UnityEngine.Random.Range(1, 4) > 2 ? 2 : 1);
        }
        else if (node.Name == "artifact")
        {
            // The artifact is not removed from the pool, so it may also appear on a place or
            // resource later.
            node.InnerText = GetRandomArtifact();
        }
    }
    #endregion
	
    #region adaptation itself

    private static void ResetTownNames()
    {
        _townNames.Clear();
        _townNames[(int)Faction.Enum.UNDEAD] = Faction.GetTownNames(Faction.Enum.UNDEAD);
        _townNames[(int)Faction.Enum.ELVES] = Faction.GetTownNames(Faction.Enum.ELVES);
    }

    private static void ResetHeroes()
    {
        _unusedHeroes.Clear();
        _unusedHeroes[(int)Faction.Enum.UNDEAD] = UnitStatsProvider.GetHeroNamesList(new Faction(Faction.Enum.UNDEAD));
        _unusedHeroes[(int)Faction.Enum.ELVES] = UnitStatsProvider.GetHeroNamesList(new Faction(Faction.Enum.ELVES));
    }

    #endregion
	#endregion
	
	public static void Adapt(XmlNode rootNode)
    {
        ResetTownNames();
        ResetHeroes();

        _artifacts.Clear();
        // The pool is replaced with a fresh list from the config provider on every Adapt call.
        _artifacts = ConfigStatsProvider.GetArtifactsList();
		
        // resource, place, bonus
        XmlNode playersNode = rootNode.SelectSingleNode("players");
        foreach (XmlNode playerNode in playersNode.ChildNodes)
        {
            // A player without a faction attribute is treated as "random". The resolved faction is
            // written back, so towns and "byPlayer" units below use a concrete faction.
            string faction = XmlHelper.GetAttr(playerNode, "faction", "random");
            if (faction == "random")
            {
                faction = GetRandomFaction();
                XmlHelper.SetAttr(playerNode, "faction", faction);
            }
            Faction playerFaction = new Faction(faction);

            foreach (XmlNode node in playerNode.ChildNodes)
            {
                if (node.Name == "army")
                {
                    AdaptArmy(node, playerFaction);
                }

                if (node.Name == "town")
                {
                    AdaptTown(node, playerFaction);
                }

                if (node.Name == "startBonus")
                {
                    AdaptBonus(node);
                }
            }
        }

        // Places are adapted before resources, so when the shared artifact pool runs low, places
        // draw first.
        XmlNode mapNode = rootNode.SelectSingleNode("map");
        XmlNode placesNode = mapNode.SelectSingleNode("places");
        foreach (XmlNode node in placesNode.ChildNodes)
        {
            AdaptPlace(node);
        }
        
        XmlNode resourcesNode = mapNode.SelectSingleNode("resources");
        foreach (XmlNode node in resourcesNode.ChildNodes)
        {
            AdaptResource(node);
        }
    }
}
