using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// One stack of units of a type: the count, the lives of the top unit, world moves and mana, with
/// the base stats read from config/units and the passives and attacks that add to them. Damage
/// carries through the stack; healing only restores the top unit.
/// </summary>
public class UnitStats : IPassiveSource {
	public enum Type {
		UNIT,
		HERO,
		FORTIFICATION
	}

	public enum Movement {
		WALKING,
		FLYING
	}

	public int _count = 1;
	public int _goldCost;

	protected string _name;
	protected string _title;
	protected string _faction;
	protected int _level;
	protected List<UnitAbility> _abilities = new List<UnitAbility>();

	private int _upkeep;
	private Movement _movement;
	private int _maxLives;
	private int _maxMoves;
	private int _maxMana;
	private int _actionPoints;
	private int _defense;
	private int _resistence;
	private int _meeleAttack;
	private int _rangedAttack;
	private float _blockChance;
	private List<PassiveAbility> _passives = new List<PassiveAbility>();
	private Dictionary<string, Tuple<string, string>> _effects = new Dictionary<string, Tuple<string, string>>();

	private int _lives;
	private int _moves;
	private int _mana;
	private int _lastBattleCount;

	protected UnitStats() {
	}

	/// <summary>
	/// Copies the stack; passives are instantiated again so per-unit passive state is not shared.
	/// </summary>
	protected UnitStats(UnitStats unit) {
		_count = unit._count;
		_goldCost = unit._goldCost;
		_name = unit._name;
		_title = unit._title;
		_faction = unit._faction;
		_level = unit._level;
		_abilities = new List<UnitAbility>(unit._abilities);
		_upkeep = unit._upkeep;
		_movement = unit._movement;
		_maxLives = unit._maxLives;
		_maxMoves = unit._maxMoves;
		_maxMana = unit._maxMana;
		_actionPoints = unit._actionPoints;
		_defense = unit._defense;
		_resistence = unit._resistence;
		_meeleAttack = unit._meeleAttack;
		_rangedAttack = unit._rangedAttack;
		_blockChance = unit._blockChance;
		foreach (PassiveAbility passive in unit._passives) {
			_passives.Add(passive.Instantiate());
		}
		_effects = unit._effects;
		_lives = unit._lives;
		_moves = unit._moves;
		_mana = unit._mana;
		_lastBattleCount = unit._lastBattleCount;
	}

	/// <summary>
	/// Reads a unit element: base stats as attributes, attacks, passives and effects as children.
	/// The new stack is one unit at full lives, moves and mana.
	/// </summary>
	public UnitStats(Faction faction, XmlNode node) {
		_faction = faction.GetName();
		_name = XmlHelper.GetAttr(node, "name");
		_title = XmlHelper.GetAttr(node, "title", _name);
		_level = XmlHelper.GetAttrInt(node, "level");
		_goldCost = XmlHelper.GetAttrInt(node, "gold");
		_upkeep = XmlHelper.GetAttrInt(node, "upkeep");
		_movement = XmlHelper.GetAttr(node, "movement", "walking").ToEnum<Movement>(true);
		_maxLives = XmlHelper.GetAttrInt(node, "lives", 1);
		_maxMoves = XmlHelper.GetAttrInt(node, "moves");
		_maxMana = XmlHelper.GetAttrInt(node, "mana");
		_actionPoints = XmlHelper.GetAttrInt(node, "actionPoints", 1);
		_defense = XmlHelper.GetAttrInt(node, "defense");
		_resistence = XmlHelper.GetAttrInt(node, "resistence");
		_meeleAttack = XmlHelper.GetAttrInt(node, "meeleAttack");
		_rangedAttack = XmlHelper.GetAttrInt(node, "rangedAttack");
		_blockChance = XmlHelper.GetAttrFloat(node, "blockChance");
		foreach (XmlNode child in node.ChildNodes) {
			LoadAttribute(child);
		}
		_lives = GetMaxLives();
		_moves = GetMaxMoves();
		_mana = GetMaxMana();
	}

	protected virtual void LoadAttribute(XmlNode node) {
		switch (node.Name) {
			case "attack":
				_abilities.Add(AttackAbility.Create(node.InnerText) as UnitAbility);
				break;
			case "passive":
				PassiveAdd(PassiveAbility.Create(node.InnerText, this));
				break;
			case "effect":
				_effects[XmlHelper.GetAttr(node, "event")] = new Tuple<string, string>(XmlHelper.GetAttr(node, "type"), XmlHelper.GetAttr(node, "name"));
				break;
		}
	}

	/// <summary>
	/// Builds a stack from config. Faction "random" picks elves or undead; type "random" picks any
	/// unit of the faction and "randomLevelN" one of level N. Returns null for an unknown type.
	/// </summary>
	public static UnitStats Create(string faction, string type, int count = 1) {
		if (faction == "random") {
			faction = new Faction(Random.Range(0, 2) > 0 ? Faction.Enum.ELVES : Faction.Enum.UNDEAD).GetName();
		}
		Faction unitFaction = new Faction(faction);
		if (type.StartsWith("random")) {
			int level = type == "random" ? 0 : int.Parse(type.Substring("randomLevel".Length));
			List<string> names = UnitStatsProvider.GetUnitNamesList(unitFaction, level);
			type = names[Random.Range(0, names.Count)];
		}
		UnitStats unit = UnitStatsProvider.GetUnit(unitFaction, type);
		if (unit != null) {
			unit._count = count;
		}
		return unit;
	}

	public virtual UnitStats Clone() {
		return new UnitStats(this);
	}

	/// <summary>
	/// Stacks of one kind merge; heroes never do.
	/// </summary>
	public static bool EqualType(UnitStats a, UnitStats b) {
		return a.GetUnitType() != Type.HERO && a._name == b._name && a._faction == b._faction;
	}

	public void AddUnit(UnitStats unit) {
		_count += unit._count;
	}

	public string Name {
		get {
			return _name;
		}
	}

	public string Title {
		get {
			return _title;
		}
	}

	public string UnitFaction {
		get {
			return _faction;
		}
	}

	public int Level {
		get {
			return _level;
		}
	}

	public virtual Type GetUnitType() {
		return Type.UNIT;
	}

	public PassiveAbility.Priority GetPriority() {
		return PassiveAbility.Priority.Base;
	}

	public Movement GetMovementType() {
		return _movement;
	}

	public int UpkeepPerUnit() {
		return _upkeep;
	}

	// Stack ------------------------------------

	public int GetCount() {
		return _count;
	}

	public bool IsDead() {
		return _count <= 0 || _lives <= 0;
	}

	/// <summary>
	/// Lives of the top unit; 0 once the stack is dead.
	/// </summary>
	public int GetLives() {
		return IsDead() ? 0 : _lives;
	}

	public int GetMaxLives() {
		return _maxLives + Sum(passive => passive.Lives);
	}

	public int GetTotalLives() {
		return IsDead() ? 0 : (_count - 1) * GetMaxLives() + _lives;
	}

	/// <summary>
	/// Takes damage from the top unit down: 12 damage on 3 units of 10 with the top at 5 leaves 2
	/// units, the top at 3.
	/// </summary>
	public void Damage(int damage) {
		if (damage <= 0 || IsDead()) {
			return;
		}
		int total = GetTotalLives() - damage;
		if (total <= 0) {
			_count = 0;
			_lives = 0;
			return;
		}
		int maxLives = GetMaxLives();
		_count = (total + maxLives - 1) / maxLives;
		_lives = total - (_count - 1) * maxLives;
	}

	/// <summary>
	/// Heals the top unit up to its maximum; fallen units of the stack stay dead. A fallen stack
	/// comes back as one unit, as a resurrected hero does.
	/// </summary>
	public void Heal(int value) {
		if (value <= 0) {
			return;
		}
		if (_count <= 0) {
			_count = 1;
		}
		_lives = Mathf.Min(_lives + value, GetMaxLives());
	}

	public void OnBattleStart() {
		_lastBattleCount = _count;
	}

	/// <summary>
	/// The stack size when the last battle started.
	/// </summary>
	public int GetLastBattleCount() {
		return _lastBattleCount;
	}

	public float GetStrength() {
		return GetTotalLives() * (Mathf.Max(MeeleAttack(), RangedAttack()) + Defense());
	}

	/// <summary>
	/// For the stack as the last battle found it, since a beaten stack is empty when it pays.
	/// </summary>
	public virtual int ExperienceFor() {
		return 5 * _level * _lastBattleCount;
	}

	public virtual int GoldFor() {
		return 10 * _level * _lastBattleCount;
	}

	// Moves and mana ---------------------------

	public int GetMoves() {
		return _moves;
	}

	public int GetMaxMoves() {
		return _maxMoves + Sum(passive => passive.Moves);
	}

	public void Exhaust(int movePoints) {
		_moves = Mathf.Max(_moves - movePoints, 0);
	}

	public void RefreshMoves() {
		_moves = GetMaxMoves();
	}

	public int GetMana() {
		return _mana;
	}

	public int GetMaxMana() {
		return _maxMana + Sum(passive => passive.Mana);
	}

	public void DecreaseMana(int value) {
		_mana -= value;
	}

	public void RefreshMana() {
		_mana = GetMaxMana();
	}

	// Battle stats -----------------------------

	public int GetMaxActionPoints() {
		return _actionPoints + Sum(passive => passive.ActionPoints);
	}

	public int Defense() {
		return _defense + Sum(passive => passive.Defense);
	}

	public int Resistence() {
		return _resistence + Sum(passive => passive.Resistence);
	}

	public int MeeleAttack() {
		return _meeleAttack + Sum(passive => passive.MeeleAttack);
	}

	public int RangedAttack() {
		return _rangedAttack + Sum(passive => passive.RangedAttack);
	}

	public float BlockChance() {
		float res = _blockChance;
		foreach (PassiveAbility passive in _passives) {
			res += passive.BlockChance;
		}
		return res;
	}

	/// <summary>
	/// What the passives add to a stat.
	/// </summary>
	int Sum(System.Func<PassiveAbility, int> bonus) {
		int res = 0;
		foreach (PassiveAbility passive in _passives) {
			res += bonus(passive);
		}
		return res;
	}

	/// <summary>
	/// Scales damage by the passives' resistance to its type: 0.25 takes a quarter off, never
	/// below 0.
	/// </summary>
	public int CalcRealDamage(int damage, DamageType type) {
		float resist = 0f;
		foreach (PassiveAbility passive in _passives) {
			resist += type == DamageType.Meele ? passive.MeeleResist : type == DamageType.Ranged ? passive.RangedResist : passive.MagicResist;
		}
		return Mathf.Max((int)(damage * (1f - resist)), 0);
	}

	public int GetIncome(PlayerController player, ResourceType resource) {
		int res = 0;
		foreach (PassiveAbility passive in _passives) {
			res += passive.GetIncome(player, resource);
		}
		return res;
	}

	// Attacks ----------------------------------

	/// <summary>
	/// The first attack in the unit's list.
	/// </summary>
	public AttackAbility MainAttackAbility {
		get {
			return _abilities.Find(a => a is AttackAbility) as AttackAbility;
		}
	}

	public List<UnitAbility> Abilities {
		get {
			return _abilities;
		}
	}

	public AttackAbility GetMeeleAttackAbility() {
		return _abilities.Find(a => a is MeeleAttackAbility) as AttackAbility;
	}

	/// <summary>
	/// "ranged" or "meele", after the main attack.
	/// </summary>
	public string GetAttackType() {
		AttackAbility attack = MainAttackAbility;
		return attack != null && attack.IsRanged() ? "ranged" : "meele";
	}

	// Passives ---------------------------------

	public List<PassiveAbility> Passives {
		get {
			return _passives;
		}
	}

	/// <summary>
	/// Adds the passive's instance (a copy for passives that copy themselves) and returns it; null
	/// adds nothing.
	/// </summary>
	public PassiveAbility PassiveAdd(PassiveAbility passive) {
		if (passive == null) {
			return null;
		}
		PassiveAbility res = passive.Instantiate();
		_passives.Add(res);
		return res;
	}

	public void PassiveRemove(PassiveAbility passive) {
		_passives.Remove(passive);
	}

	public bool HasPassive<T>() {
		return _passives.Exists(p => p is T);
	}

	/// <summary>
	/// The effect (type, name) shown on a unit event such as "onDeath"; null when none.
	/// </summary>
	public Tuple<string, string> GetEffect(string eventName) {
		Tuple<string, string> res;
		return _effects.TryGetValue(eventName, out res) ? res : null;
	}

	// Save -------------------------------------

	public virtual void Serialize(XmlWriter writer) {
		writer.WriteStartElement("unit");
		SerializeStats(writer);
		writer.WriteEndElement();
	}

	protected void SerializeStats(XmlWriter writer) {
		writer.WriteAttributeString("faction", _faction);
		writer.WriteAttributeString("type", _name);
		writer.WriteAttributeString("count", _count.ToString());
		writer.WriteAttributeString("lives", _lives.ToString());
		writer.WriteAttributeString("moves", _moves.ToString());
		writer.WriteAttributeString("mana", _mana.ToString());
	}

	/// <summary>
	/// Missing attributes keep the current values, so a scenario may give only the count.
	/// </summary>
	public virtual void Deserialize(XmlNode node) {
		_count = XmlHelper.GetAttrInt(node, "count", _count);
		_lives = XmlHelper.GetAttrInt(node, "lives", _lives);
		_moves = XmlHelper.GetAttrInt(node, "moves", _moves);
		_mana = XmlHelper.GetAttrInt(node, "mana", _mana);
	}
}
