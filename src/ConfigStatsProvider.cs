using System.Collections.Generic;
using System.Linq;
using System.Xml;

/// <summary>
/// Spells (spells/SpellsList, loaded once and shared), artifacts (config/artifacts, a new one per
/// call) and town fortifications (config/fortifications, new stats per call).
/// </summary>
public static class ConfigStatsProvider {
	private static List<MagicAbility> _spells;

	private static List<MagicAbility> Spells {
		get {
			if (_spells == null) {
				_spells = new List<MagicAbility>();
				foreach (XmlNode node in XmlHelper.LoadXml("spells/SpellsList").ChildNodes) {
					_spells.Add(Ability.Create(node) as MagicAbility);
				}
			}
			return _spells;
		}
	}

	public static MagicAbility GetSpell(string name) {
		return Spells.Find(s => s.Name == name);
	}

	/// <summary>
	/// Spells of the circle and level, as a new list. Magic is the common circle: its spells belong
	/// to every circle, and asking for Magic gives all spells. Level 0 gives every level.
	/// </summary>
	public static List<MagicAbility> GetSpellList(MagicAbility.Circle circle, int level) {
		return Spells.Where(s => (circle == MagicAbility.Circle.Magic || s.GetCircle() == circle || s.GetCircle() == MagicAbility.Circle.Magic)
			&& (level == 0 || s.Level == level)).ToList();
	}

	/// <summary>
	/// Returns null for an unknown or empty name.
	/// </summary>
	public static Artifact GetArtifact(string name) {
		XmlNode node = XmlHelper.LoadXml("config/artifacts", "artifact[@name='" + name + "']");
		if (node == null) {
			return null;
		}
		Artifact artifact = new Artifact();
		artifact.Load(node);
		return artifact;
	}

	public static List<string> GetArtifactsList() {
		List<string> res = new List<string>();
		foreach (XmlNode node in XmlHelper.LoadXml("config/artifacts").ChildNodes) {
			res.Add(XmlHelper.GetAttr(node, "name"));
		}
		return res;
	}

	/// <summary>
	/// A fortification part ("Gate", "Tower") of a grade ("barricade", "palisade", "stone"); null
	/// when the grade has none.
	/// </summary>
	public static UnitStats GetFortification(string grade, string name) {
		XmlNode node = XmlHelper.LoadXml("config/fortifications", "fortification[@name='" + grade + "']/unit[@name='" + name + "']");
		return node != null ? new FortificationStats(new Faction(grade), node) : null;
	}
}
