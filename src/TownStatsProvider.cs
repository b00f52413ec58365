using System.Xml;

/// <summary>
/// Town statuses and the migration, read from config/town; each call builds a new construction.
/// </summary>
public static class TownStatsProvider {
	private const string TownConfig = "config/town";

	public static Town.Construction GetStatus(int index) {
		return Town.Construction.Create<Town.Upgrade>(XmlHelper.LoadXml(TownConfig, "status[" + (index + 1) + "]"));
	}

	public static Town.Construction GetMigrationStatus() {
		return Town.Construction.Create<Town.Migration>(XmlHelper.LoadXml(TownConfig, "migration"));
	}

	/// <summary>
	/// Finds a status or the migration by name, as saved for a running construction.
	/// </summary>
	public static Town.Construction GetConstruction(string name) {
		XmlNode node = XmlHelper.LoadXml(TownConfig, "*[@name='" + name + "']");
		if (node.Name == "migration") {
			return Town.Construction.Create<Town.Migration>(node);
		}
		return Town.Construction.Create<Town.Upgrade>(node);
	}
}
