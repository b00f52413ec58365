using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

using UnityEngine;

/// <summary>
/// One side of the game, a child of the Players object: its resources, spells, armies, towns and
/// owned places, and its state in the scenario or save.
/// </summary>
public class PlayerController : MonoBehaviour {
	public enum PlayerType {
		Human,
		Computer,
		NEUTRAL
	}

	public Transform _armies;
	public Transform _battleUnits;
	public Transform _fortification;
	public Faction _faction;

	protected int _colorIndex;
	protected Texture2D _flagTexture;
	protected GameObject _lastSelectedArmy;

	Transform _towns;
	PlayerType _type;
	int _gold;
	int _mana;
	int _manaMax = 50;
	int _spellPower = 1;
	bool _castedThisTurn;
	Vector3? _lastCameraPos;
	List<MagicAbility> _spells = new List<MagicAbility>();
	List<OwnedObjectController> _owned = new List<OwnedObjectController>();
	List<HeroStats> _heroesToRaise = new List<HeroStats>();

	public PlayerType Type() {
		return _type;
	}

	public bool IsHuman() {
		return _type == PlayerType.Human;
	}

	public bool IsIndependents() {
		return _type == PlayerType.NEUTRAL;
	}

	public int GetIndex() {
		return transform.GetSiblingIndex();
	}

	public string GetName() {
		return name;
	}

	public Faction GetFaction() {
		return _faction;
	}

	/// <summary>
	/// Independents (colour -1) fly a grey flag.
	/// </summary>
	public Color GetColor() {
		return _colorIndex < 0 ? Color.gray : FlagColor.GetColor(_colorIndex);
	}

	public Texture2D GetFlagTexture() {
		return _flagTexture;
	}

	protected void CreateFlagTexture() {
		_flagTexture = new Texture2D(1, 1);
		_flagTexture.SetPixel(0, 0, GetColor());
		_flagTexture.Apply();
	}

	// Resources ---------------------------------------------------------------------

	public int GetGold() {
		return _gold;
	}

	public virtual void AddGold(int gold) {
		_gold += gold;
	}

	public int GetMana() {
		return _mana;
	}

	public int GetManaMax() {
		return _manaMax;
	}

	public void AddMana(int mana) {
		_mana = Mathf.Min(_manaMax, _mana + mana);
	}

	public int GetSpellPower() {
		return _spellPower;
	}

	/// <summary>
	/// Towns' own income: population as gold, spell points as mana.
	/// </summary>
	public int IncomeBase(ResourceType type) {
		int income = 0;
		foreach (TownController town in GetTowns()) {
			income += town.DayIncome(type);
		}
		return income;
	}

	/// <summary>
	/// What owned places such as windmills add to the towns' income, as a fraction of it.
	/// </summary>
	public int IncomeCities(ResourceType type) {
		float increment = 0f;
		foreach (OwnedObjectController owned in GetOwned()) {
			OwnedPlaceController place = owned as OwnedPlaceController;
			if (place != null) {
				increment += place.TownIncomeIncrement(type);
			}
		}
		return (int)(IncomeBase(type) * increment);
	}

	public int IncomeMines(ResourceType type) {
		int income = 0;
		foreach (OwnedObjectController owned in GetOwned()) {
			MineController mine = owned as MineController;
			if (mine != null) {
				income += mine.DayIncome(type);
			}
		}
		return income;
	}

	/// <summary>
	/// Units' income passives (TownIncome, IncomeAbility) less the armies' upkeep in gold.
	/// </summary>
	public int IncomeUnits(ResourceType type) {
		int income = 0;
		foreach (ArmyController army in GetArmies()) {
			income += army.GetIncome(type) - (type == ResourceType.GOLD ? army.GetUpkeep() : 0);
		}
		return income;
	}

	public int Income(ResourceType type) {
		return IncomeBase(type) + IncomeCities(type) + IncomeMines(type) + IncomeUnits(type);
	}

	// Spells ------------------------------------------------------------------------

	public List<MagicAbility> GetSpells() {
		return _spells;
	}

	/// <summary>
	/// False when the spell is unknown or already learned.
	/// </summary>
	public bool AddSpell(MagicAbility spell) {
		if (spell == null || _spells.Exists(s => s.Name == spell.Name)) {
			return false;
		}
		_spells.Add(spell);
		return true;
	}

	/// <summary>
	/// One spell a turn, paid from the mana pool.
	/// </summary>
	public bool CanCastSpell(int manaCost) {
		return !_castedThisTurn && _mana >= manaCost;
	}

	public void CastSpell(int manaCost) {
		_mana -= manaCost;
		_castedThisTurn = true;
	}

	public bool CastedThisTurn() {
		return _castedThisTurn;
	}

	public void ResetCastedThisTurn() {
		_castedThisTurn = false;
	}

	// Possessions -------------------------------------------------------------------

	public List<ArmyController> GetArmies() {
		List<ArmyController> armies = new List<ArmyController>();
		foreach (Transform child in _armies) {
			armies.Add(child.GetComponent<ArmyController>());
		}
		return armies;
	}

	public List<TownController> GetTowns() {
		List<TownController> towns = new List<TownController>();
		foreach (Transform child in _towns) {
			towns.Add(child.GetComponent<TownController>());
		}
		return towns;
	}

	public int GetTownsCount() {
		return _towns.childCount;
	}

	/// <summary>
	/// Mines and places still owned; ones taken by someone else drop out here.
	/// </summary>
	List<OwnedObjectController> GetOwned() {
		_owned.RemoveAll(o => !o || o.GetOwner() != this);
		return _owned;
	}

	public void AddArmy(ArmyController army) {
		army.transform.SetParent(_armies);
	}

	public void AddTown(TownController town) {
		town.transform.SetParent(_towns);
	}

	public void AddMine(MineController mine) {
		if (!_owned.Contains(mine)) {
			_owned.Add(mine);
		}
	}

	public void AddPlace(OwnedPlaceController place) {
		if (!_owned.Contains(place)) {
			_owned.Add(place);
		}
	}

	/// <summary>
	/// A dead hero waits here until the player has a town with room to raise it.
	/// </summary>
	public void RessurectHero(HeroStats hero) {
		_heroesToRaise.Add(hero);
	}

	void RaiseHeroes() {
		foreach (HeroStats hero in _heroesToRaise.ToArray()) {
			TownController town = GetTowns().Find(t => t.GetArmy() == null || !t.GetArmy().IsFull());
			if (town == null) {
				return;
			}
			_heroesToRaise.Remove(hero);
			town.RessurectHero(hero);
		}
	}

	public ArmyController GetHeroArmy() {
		foreach (Transform child in _armies) {
			ArmyController army = child.GetComponent<ArmyController>();
			if (army && army.HasHero()) {
				return army;
			}
		}
		return null;
	}

	/// <summary>
	/// An army outside a town that has not moved this turn.
	/// </summary>
	public ArmyController GetUnusedArmy() {
		return GetArmies().Find(army => army.Moves > 0 && army.Moves >= army.GetMaxMoves() && army.GetTown() == null);
	}

	public bool IsDefeated() {
		return _armies.childCount == 0 && _towns.childCount == 0;
	}

	/// <summary>
	/// A player who takes turns: not the independents, not defeated.
	/// </summary>
	public bool IsInGame() {
		return !IsIndependents() && !IsDefeated();
	}

	/// <summary>
	/// Called when an army of this player is destroyed or one of its towns is taken.
	/// </summary>
	public void OnChangeOwnership() {
		GetComponentInParent<GameController>().CheckVictory();
	}

	/// <summary>
	/// Distance from position to the nearest town or place giving this player its domain.
	/// </summary>
	public float GetDomainDistance(Vector3 position) {
		float distance = float.MaxValue;
		foreach (TownController town in GetTowns()) {
			distance = Mathf.Min(distance, Vector3.Distance(position, town.transform.position));
		}
		foreach (OwnedObjectController owned in GetOwned()) {
			if (owned.GetDomainDistance() >= 0) {
				distance = Mathf.Min(distance, Vector3.Distance(position, owned.transform.position));
			}
		}
		return distance;
	}

	/// <summary>
	/// Where the camera was when this player last ended a turn; first the hero army or a town.
	/// </summary>
	public Vector3 GetLastCameraPos() {
		if (_lastCameraPos.HasValue) {
			return _lastCameraPos.Value;
		}
		ArmyController army = GetHeroArmy();
		if (army != null) {
			return army.transform.position;
		}
		return _towns.childCount > 0 ? _towns.GetChild(0).position : Vector3.zero;
	}

	// Turns -------------------------------------------------------------------------

	/// <summary>
	/// Armies recover, towns build, production refills and the income is paid; gold does not go
	/// below zero and mana not above the maximum.
	/// </summary>
	public void NewWorldRound(int round) {
		foreach (ArmyController army in GetArmies()) {
			army.NewWorldRound();
		}
		foreach (TownController town in GetTowns()) {
			town.NewWorldRound();
			town.RestoreProduction();
		}
		_gold = Mathf.Max(0, _gold + Income(ResourceType.GOLD));
		AddMana(Income(ResourceType.MANA));
	}

	public virtual void NewWorldTurn() {
		_castedThisTurn = false;
		RaiseHeroes();
	}

	public virtual void EndWorldTurn() {
		CameraController camera = CameraController.GetCamera();
		if (IsHuman() && camera) {
			_lastCameraPos = camera.GetPosition();
		}
	}

	/// <summary>
	/// True when the turn is over; a human ends it with the end-turn button.
	/// </summary>
	public virtual bool WorldThink(WorldUIController ui, WorldMapController map) {
		return false;
	}

	public virtual void NewBattleTurn() {
		_castedThisTurn = false;
	}

	/// <summary>
	/// False while the computer must wait (an action runs) and always for a human.
	/// </summary>
	public virtual bool BattleThink(BattleUIController ui, List<PlayerController> combatants) {
		return !IsHuman() && !ui.IsActionInProgress();
	}

	// News, shown only to humans ----------------------------------------------------

	public virtual void AddNews(string news, PlayerController player, Transform parent = null) {
	}

	public virtual void AddIncomeNews(ResourceType type, int value, bool isDaily) {
	}

	// Save --------------------------------------------------------------------------

	/// <summary>
	/// Attributes and children of the player element: known spells, heroes waiting to be raised and
	/// owned places by position. Armies and towns are written by the game.
	/// </summary>
	public void Serialize(XmlWriter writer) {
		writer.WriteAttributeString("name", name);
		writer.WriteAttributeString("faction", _faction.GetName());
		writer.WriteAttributeString("color", _colorIndex.ToString());
		writer.WriteAttributeString("playerType", _type.ToString());
		writer.WriteAttributeString("gold", _gold.ToString());
		writer.WriteAttributeString("mana", _mana.ToString());
		writer.WriteAttributeString("spellPower", _spellPower.ToString());
		if (_lastCameraPos.HasValue) {
			writer.WriteAttributeString("cameraX", _lastCameraPos.Value.x.ToString(CultureInfo.InvariantCulture));
			writer.WriteAttributeString("cameraZ", _lastCameraPos.Value.z.ToString(CultureInfo.InvariantCulture));
		}
		foreach (MagicAbility spell in _spells) {
			writer.WriteElementString("spell", spell.Name);
		}
		foreach (HeroStats hero in _heroesToRaise) {
			hero.Serialize(writer);
		}
		foreach (OwnedObjectController owned in GetOwned()) {
			writer.WriteStartElement("owned");
			writer.WriteAttributeString("x", owned.Hex.GetX().ToString());
			writer.WriteAttributeString("y", owned.Hex.GetY().ToString());
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// Reads the player's own state; the map must be loaded, as owned places are found on it.
	/// </summary>
	public void Deserialize(XmlNode node, WorldMapController map) {
		_armies = UnityHelper.CreateObject(transform, "armies").transform;
		_towns = UnityHelper.CreateObject(transform, "towns").transform;
		_battleUnits = UnityHelper.CreateObject(transform, "battleUnits").transform;
		_fortification = UnityHelper.CreateObject(transform, "fortification").transform;

		_type = XmlHelper.GetAttr(node, "playerType", "Computer").ToEnum<PlayerType>(true);
		_faction = new Faction(XmlHelper.GetAttr(node, "faction"));
		_colorIndex = XmlHelper.GetAttrInt(node, "color", _colorIndex);
		CreateFlagTexture();
		_gold = XmlHelper.GetAttrInt(node, "gold");
		_mana = XmlHelper.GetAttrInt(node, "mana");
		_spellPower = XmlHelper.GetAttrInt(node, "spellPower", _spellPower);
		if (XmlHelper.HasAttr(node, "cameraX")) {
			_lastCameraPos = new Vector3(float.Parse(XmlHelper.GetAttr(node, "cameraX"), CultureInfo.InvariantCulture), 0f,
			                             float.Parse(XmlHelper.GetAttr(node, "cameraZ"), CultureInfo.InvariantCulture));
		}

		foreach (XmlNode child in node.ChildNodes) {
			if (child.Name == "spell") {
				AddSpell(ConfigStatsProvider.GetSpell(child.InnerText));
			} else if (child.Name == "hero") {
				HeroStats hero = UnitStats.Create(XmlHelper.GetAttr(child, "faction"), XmlHelper.GetAttr(child, "type")) as HeroStats;
				hero.Deserialize(child);
				_heroesToRaise.Add(hero);
			} else if (child.Name == "owned") {
				// Mines and places stand on their hexes as the hexes' base.
				HexagonController hex = map.GetHex(XmlHelper.GetCoordinates(child).Value);
				OwnedObjectController owned = hex ? hex.BasedBy as OwnedObjectController : null;
				if (owned) {
					owned.SetOwner(this);
				}
			}
		}
	}
}
