/*
 * Holds passive groups and hero progression. MultiPassiveAbility collects child passives from
 * "passive" XML nodes. LevelBonus is such a group, hidden from the GUI, that may also give a new
 * ability. HeroStats adds experience, artifacts and level bonuses keyed by level. Reaching a level
 * with a bonus adds the bonus and its children as passives, and a human owner also gets a level-up
 * window. Artifacts add and remove themselves and their children the same way.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml;

public class MultiPassiveAbility : PassiveAbility {
	private List<PassiveAbility> _passives = new List<PassiveAbility>();
	public MultiPassiveAbility() {		
	}

	public ReadOnlyCollection<PassiveAbility> GetPassives() {
		return _passives.AsReadOnly();
	}

	protected override void LoadAttribute(XmlNode node) {
		switch (node.Name) {
			case "passive":
				_passives.Add(PassiveAbility.Create(node.InnerText, this));
				break;
			default:
				base.LoadAttribute(node);
				break;
		}
	}
};

public class LevelBonus: MultiPassiveAbility, IPassiveSource {
	public UnitAbility newAbility;

	public LevelBonus() {
	}

	override public Priority GetPriority() {
		return PassiveAbility.Priority.Base;
	}

	override public bool VisibleInGui() {
		return false;
	}

	protected override void LoadAttribute(XmlNode node) {
		switch (node.Name) {
			case "ability":
				newAbility = AttackAbility.Create(node.InnerText) as UnitAbility;
				break;
			default:
				base.LoadAttribute(node);
				break;
		}
	}

	/// <summary>
	/// Sets itself as its own source and takes its name from the "level" attribute; level 3 gives
	/// "LevelBonus3".
	/// </summary>
	static public LevelBonus Create(XmlNode node) {
		LevelBonus res = new LevelBonus();
		res._source = res;
		res.Load(node);
		int lvl = XmlHelper.GetAttrInt(node, "level");
		res._name = "LevelBonus" + lvl;

		return res;
	}
}

public class HeroStats : UnitStats {
	private int _experience;
	private List<Artifact> _artifacts = new List<Artifact>();
	private Dictionary<int, LevelBonus> _levelBonuses = new Dictionary<int, LevelBonus>();


	public HeroStats(Faction faction, XmlNode node) : base(faction, node) {
	}

	/// <summary>
	/// The artifact list is copied, but the _levelBonuses dictionary is the same object in both
	/// heroes.
	/// </summary>
	protected HeroStats(UnitStats unit) : base(unit) {
		HeroStats hero = unit as HeroStats;
		_experience = hero._experience;
		_artifacts = new List<Artifact>(hero._artifacts);
		_levelBonuses = hero._levelBonuses;
	}

	public override UnitStats Clone() {
		return new HeroStats(this);
	}

	protected override void LoadAttribute(XmlNode node) {
		if (node.Name == "levelUp") {
			_levelBonuses.Add(XmlHelper.GetAttrInt(node, "level"), LevelBonus.Create(node));
			return;
		}
		base.LoadAttribute(node);
	}

	override public int ExperienceFor() {
		// Grows in a straight line with level: level 3 gives 60, and GoldFor gives 150.
		return 2 * Level * 10;
	}

	override public int GoldFor() {
		return 50 * Level;
	}
	public int GetExperience() {
		return _experience;
	}
	public override Type GetUnitType() {
		return Type.HERO;
	}

	public ReadOnlyCollection<Artifact> GetArtifacts() {
		return _artifacts.AsReadOnly();
	}

	public void AddArtifact(Artifact artifact) {
        _artifacts.Add(artifact);
		PassiveAdd(artifact);
        foreach (var passive in artifact.GetPassives()) {
			PassiveAdd(passive);
        }
	}

	/// <summary>
	/// Undoes AddArtifact: the list entry, the artifact passive and its child passives go.
	/// </summary>
	public void RemoveArtifact(Artifact artifact) {
		_artifacts.Remove(artifact);
		PassiveRemove(artifact);
        foreach (var passive in artifact.GetPassives()) {
			PassiveRemove(passive);
        }
	}

	public List<Tuple<int, PassiveAbility>> GetLockedPassives() {
		List<Tuple<int, PassiveAbility>> res = new List<Tuple<int, PassiveAbility>>();
		// Gathers the bonus passives of every level above the current one up to 5. Example: at
		// level 2 it looks at levels 3, 4 and 5, skipping any with no bonus.
		for (int i = _level + 1; i <= 5; ++i) {
			if (!_levelBonuses.ContainsKey(i)) {
				continue;
			}
			var bonus = _levelBonuses[i];
			foreach (var passive in bonus.GetPassives()) {
				res.Add(new Tuple<int, PassiveAbility>(i, passive));
			}
		}
		return res;
	}

	void LevelUp(PlayerController owner) {
		_level++;

		if (!_levelBonuses.ContainsKey(_level)) {
			return;
		}
		LevelBonus bonus = _levelBonuses[_level];
		PassiveAdd(bonus);
		foreach (var pas in bonus.GetPassives()) {
			PassiveAdd(pas);
		}
		if (bonus.newAbility != null) {
			_abilities.Add(bonus.newAbility);
		}
		HumanPlayer player = owner as HumanPlayer;
		if (player) {
			player.AddEvent(LevelUpWindow.Create(this, bonus));
		}
	}

	/// <summary>
	/// Experience keeps adding up and is never reset. The loop can go up several levels in one
	/// call, and it stops at level 5.
	/// </summary>
	public void AddExperience(int amount, PlayerController owner = null) {
		_experience += amount;
		while (_experience >= Config.ExperienceForLevel(_level + 1) && _level < 5) {
			LevelUp(owner);
		}
	}

	override public void Serialize(XmlWriter writer) {
		writer.WriteStartElement("hero");
		SerializeStats(writer);
		writer.WriteAttributeString("experience", _experience.ToString());
		foreach (var artifact in _artifacts) {
			writer.WriteElementString("artifact", artifact.Name);
		}
		writer.WriteEndElement();
	}

	void DeserializeArtifact(XmlNode node) {
		Artifact artifact = ConfigStatsProvider.GetArtifact(node.InnerText);
		AddArtifact(artifact);
	}

	public override void Deserialize(XmlNode node) {
		base.Deserialize(node);
		if (XmlHelper.HasAttr(node, "experience")) {
			// Stored experience is passed again through AddExperience, so each level-up it crosses
			// runs. No owner is given, so no window opens.
			AddExperience(XmlHelper.GetAttrInt(node, "experience", _experience));
		}
		foreach (XmlNode child in node.ChildNodes) {
			if (child.Name == "artifact") {
				DeserializeArtifact(child);
			}
		}
	}
}
