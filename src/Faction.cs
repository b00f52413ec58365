/*
 * Pairs a faction name with its enum value. Both static arrays are indexed by the enum, so their
 * order must match the enum's order.
 */
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// A faction by name; names outside the enum (e.g. "neutral", a fortification grade) are kept as
/// given and count as NONE.
/// </summary>
public class Faction {
	public enum Enum {
		NONE,
		ELVES,
		UNDEAD
	}

	private static readonly string[] _names = { "neutral", "elves", "undead" };
	private static readonly MagicAbility.Circle[] _circles = { MagicAbility.Circle.Magic, MagicAbility.Circle.Light, MagicAbility.Circle.Dark };

	private Enum _faction;
	private string _name;

	public Faction(string name) {
		_name = name;
		int index = System.Array.IndexOf(_names, name);
		// Index 0 ("neutral") and -1 (an unknown name) both map to NONE. For example, "undead"
		// gives 2, which is UNDEAD.
		_faction = index > 0 ? (Enum)index : Enum.NONE;
	}

	public Faction(Enum faction) {
		_faction = faction;
		_name = _names[(int)faction];
	}

	public Enum Get() {
		return _faction;
	}

	public string GetName() {
		return _name;
	}

	public string GetTitle() {
		return UnityHelper.MakeUpperFirstChar(_name);
	}

	public MagicAbility.Circle GetSpellCircle() {
		// Looks up by enum, so an unknown name that was kept as given still gets NONE's circle,
		// Magic.
		return _circles[(int)_faction];
	}

	public static List<string> GetTownNames(Enum faction) {
		List<string> res = new List<string>();
		// Each child of the matching faction node holds one town name; a missing node gives an
		// empty list.
		XmlNode node = XmlHelper.LoadXml("config/factions", "faction[@name='" + _names[(int)faction] + "']");
		if (node != null) {
			foreach (XmlNode town in node.ChildNodes) {
				res.Add(town.InnerText);
			}
		}
		return res;
	}
}
