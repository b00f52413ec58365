using System.Collections.Generic;
using System.Linq;
using System.Xml;

/// <summary>
/// Units and heroes of every faction, read once from config/units; GetUnit hands out copies.
/// </summary>
public static class UnitStatsProvider {
	private static List<UnitStats> _units;

	private static List<UnitStats> Units {
		get {
			if (_units == null) {
				_units = new List<UnitStats>();
				foreach (XmlNode factionNode in XmlHelper.LoadXml("config/units").ChildNodes) {
					Faction faction = new Faction(XmlHelper.GetAttr(factionNode, "name"));
					foreach (XmlNode node in factionNode.ChildNodes) {
						_units.Add(node.Name == "hero" ? new HeroStats(faction, node) : new UnitStats(faction, node));
					}
				}
			}
			return _units;
		}
	}

	public static UnitStats GetUnit(Faction faction, string name) {
		UnitStats unit = Units.Find(u => u.UnitFaction == faction.GetName() && u.Name == name);
		return unit != null ? unit.Clone() : null;
	}

	/// <summary>
	/// Names of the faction's units (not heroes) of the level; level 0 gives every level.
	/// </summary>
	public static List<string> GetUnitNamesList(Faction faction, int level) {
		return Units.Where(u => u.UnitFaction == faction.GetName() && u.GetUnitType() != UnitStats.Type.HERO && (level == 0 || u.Level == level))
			.Select(u => u.Name).ToList();
	}

	public static List<string> GetHeroNamesList(Faction faction) {
		return Units.Where(u => u.UnitFaction == faction.GetName() && u.GetUnitType() == UnitStats.Type.HERO)
			.Select(u => u.Name).ToList();
	}
}
