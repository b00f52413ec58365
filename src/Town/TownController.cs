using System;
using System.Linq;
using System.Xml;
using System.Collections.Generic;

using UnityEngine;
using System.Collections.ObjectModel;

/// <summary>
/// Town on the world map: owns unit production, spells, one construction at a time and its status;
/// also saved to and loaded from XML.
/// </summary>
public class TownController : OwnedObjectController
{
  /// <summary>
  /// Town status.
  /// </summary>
  public enum Status
  {
    Settlement,
    Village,
    Town,
    Capitol
  }

  /// <summary>
  /// Town title.
  /// Can be specified by map designer
  /// </summary>
  protected string _title = string.Empty;

  /// <summary>
  /// Town status.
  /// </summary>
  public Status _status;

  /// <summary>
  /// The town faction.
  /// </summary>
  protected Faction _faction;

  /// <summary>
  /// Gold income of the town.
  /// </summary>
  private int _population = 100;

  /// <summary>
  /// Units that can be bought in the city.
  /// </summary>
  private List<Town.Unit> _units = new List<Town.Unit>();

  /// <summary>
  /// Spells that can be bought in the city.
  /// </summary>
  private List<MagicAbility> _spells = new List<MagicAbility>();

  /// <summary>
  /// Income of the town in spell points.
  /// </summary>
  private int _spellPoints;

  /// <summary>
  /// Current construction.
  /// </summary>
  private Town.Construction _construction;

  /// <summary>
  /// Days left until the construction is finished.
  /// </summary>
  private int _daysToConstruct;

  /// <summary>
  /// 3D object controller.
  /// </summary>
  private Animator _animator;

  /// <summary>
  /// 3d model of city
  /// </summary>
  private GameObject _model;

  /// <summary>
  /// List of all buffs affecting the city.
  /// </summary>
  private List<BuffCityAbility> _buffs = new List<BuffCityAbility>();

  /// <summary>
  /// Gets town status
  /// </summary>
  /// <returns>The status.</returns>
  public Status GetStatus()
  {
    return(_status);
  }

  /// <summary>
  /// Gets the town faction.
  /// </summary>
  /// <returns>The faction.</returns>
  public Faction GetFaction()
  {
    return(_faction);
  }

  /// <summary>
  /// Gets the name of the town.
  /// Cannot be localized cause of saves
  /// </summary>
  /// <returns>The name.</returns>
  public string GetName()
  {
    return(_title);
  }

  public ReadOnlyCollection<Town.Unit> GetProducedUnits()
  {
    return(_units.AsReadOnly());
  }

  public ReadOnlyCollection<MagicAbility> GetSpells()
  {
    return(_spells.AsReadOnly());
  }

  /// <summary>
  /// Adds the buff that affects all armies inside the cities or cities itself.
  /// </summary>
  /// <param name="buff">Buff.</param>
  public void AddBuff(BuffCityAbility buff)
  {
    _buffs.Add(buff);
  }

  /// <summary>
  /// Gets the altitude of the object.
  /// Used for flag placing.
  /// </summary>
  /// <returns>The altitude.</returns>
  public override float GetAltitude()
  {
    return(0.1f);
  }

  /// <summary>
  /// Gets the altitude of flag based on altitude of the game object
  /// </summary>
  /// <returns>The flag height.</returns>
  public override float AdditionalFlagHeight()
  {
    return(0.3f);
  }

  /// <summary>
  /// Awake this instance.
  /// </summary>
  public void Awake()
  {
    _animator = GetComponent<Animator>();
  }

  public void OnEnable()
  {
    if (_construction != null)
    {
      _animator.SetTrigger("ShowConstruction");
    }
  }

  /// <summary>
  /// Sets the owner.
  /// </summary>
  /// <param name="player">Player.</param>
  public override void SetOwner(PlayerController player)
  {
    PlayerController oldOwner = GetOwner();

    // The town is registered with the new owner before the base ownership change, and LearnSpells
    // must run after it because it reads GetOwner().
    player.AddTown(this);
    base.SetOwner(player);

    // learn all spells
    LearnSpells();

    // Only a settlement takes on its new owner's faction; higher towns keep theirs until they
    // migrate.
    if (_status == Status.Settlement)
    {
      _faction = player.GetFaction();
    }

    // The previous owner is told only after the change is complete, so its recount no longer
    // includes this town.
    if (oldOwner)
    {
      oldOwner.OnChangeOwnership();
    }
  }

  public override int GetVisibleDistance()
  {
    return(6);
  }

  public override int GetDomainDistance()
  {
    return(8);
  }

  public bool IsUnderConstruction()
  {
    return(_construction != null);
  }

  public Town.Construction GetConstruction()
  {
    return(_construction);
  }

  public int GetConstructionDaysLeft()
  {
    return(_construction == null ? 0 : _daysToConstruct);
  }

  public void NewWorldRound()
  {
    if (_construction == null)
    {
      return;
    }

    // Ticks once per world round; a construction loaded with 0 or fewer days left finishes on the
    // next round.
    --_daysToConstruct;

    if (_daysToConstruct <= 0)
    {
      // Construct only raises an event; the construction is cleared afterwards, so handlers still
      // see IsUnderConstruction as true.
      _construction.Construct(this);

      FinishConstruction();
    }
  }

  public int DayIncome(ResourceType type)
  {
    if (type == ResourceType.GOLD)
    {
      return(_population);
    }

    if (type == ResourceType.MANA)
    {
      return(_spellPoints);
    }

    return(0);
  }

  public ArmyController GetArmy()
  {
    return(Hex.OccupiedBy ? Hex.OccupiedBy.GetComponent<ArmyController>() : null);
  }

  private void LearnSpells()
  {
    PlayerController p = GetOwner();

    if (p == null)
    {
      return;
    }

    int n = 0;
    string title = null;

    TownController.Status status = GetStatus();

    foreach (MagicAbility spell in _spells)
    {
      // A spell is learned only when the status index reaches the spell level (Settlement = 0 ...
      // Capitol = 3) and the player did not already know it.
      if (((int)status >= spell.Level) && p.AddSpell(spell))
      {
        title = title ?? spell.Name;
        ++n;
      }
    }

    if (n > 0)
    {
      string message = "你学习了 " + title + " 法术";
      // With three new spells the news reads the first title and " 和 2 其他.".
      message += n == 1 ? "." : " 和 " + (n - 1) + " 其他.";

      p.AddNews(message, p, null);
    }
  }

  public bool CanBuyItem(Town.Item item)
  {
    PlayerController p = GetOwner();

    return(item._gold <= p.GetGold());
  }

  /// <summary>
  /// Check if the unit has enough level to be produced and exists in list of production
  /// </summary>
  /// <returns><c>true</c>, if produce was caned, <c>false</c> otherwise.</returns>
  /// <param name="unit">Unit.</param>
  public bool CanProduce(Town.Unit unit)
  {
    // A unit with no gold cost or no production left is never produced; the level check compares
    // against the status index.
    if (unit._gold == 0)
    {
      return(false);
    }

    if (unit._production == 0)
    {
      return(false);
    }

    if (unit._level > (int)GetStatus())
    {
      return(false);
    }

    return(true);
  }

  public bool HasPlaceInGarrison(Town.Unit unit)
  {
    ArmyController army = GetArmy();

    // A full garrison still accepts a unit type it already holds.
    if (army && army.IsFull() && !army.HasUnit(unit._name))
    {
      return(false);
    }

    return(true);
  }

  /// <summary>
  /// Determines whether this instance can buy the specified unit.
  /// </summary>
  /// <returns><c>true</c> if this instance can buy the specified unit; otherwise, <c>false</c>.</returns>
  /// <param name="unit">Unit.</param>
  public bool CanBuy(Town.Unit unit)
  {
    return(CanProduce(unit) && HasPlaceInGarrison(unit) && CanBuyItem(unit));
  }

  /// <summary>
  /// Determines whether this instance can construct the specified tc.
  /// </summary>
  /// <returns><c>true</c> if this instance can construct the specified tc; otherwise, <c>false</c>.</returns>
  /// <param name="tc">Tc.</param>
  public bool CanConstruct(Town.Construction tc)
  {
    if (_construction != null)
    {
      return(false);
    }

    return(CanBuyItem(tc));
  }

  public bool CanUpgrade()
  {
    return(_status.HasNext() && CanConstruct(GetNextStatus()));
  }

  public bool IsMigrationPossible()
  {
    // A settlement (status 0) never migrates; otherwise a faction different from the owner's is
    // required.
    return(_status > Status.Settlement && _faction.Get() != GetOwner().GetFaction().Get());
  }

  public bool CanMigrate()
  {
    return(IsMigrationPossible() && CanConstruct(TownStatsProvider.GetMigrationStatus()));
  }

  /// <summary>
  /// Payes the item.
  /// </summary>
  /// <param name="item">Item.</param>
  public void PayItem(Town.Item item)
  {
    PlayerController p = GetOwner();

    p.AddGold(-item._gold);
  }

  public bool BuyUnit(Town.Unit unit)
  {
    if (!CanBuy(unit))
    {
      return(false);
    }
    PayItem(unit);

    Produce(unit);

    EventController.OnUnitProduced(this, unit);

    return(true);
  }

  /// <summary>
  /// Starts the construction of the building or upgrade.
  /// </summary>
  /// <param name="construction">Construction.</param>
  private void StartConstruction(Town.Construction construction, int daysToConstruct = 0)
  {
    // A positive daysToConstruct restores a saved countdown; 0 starts the full duration.
    _daysToConstruct = daysToConstruct > 0 ? daysToConstruct : construction._duration;
    _construction = construction;

    _animator.SetTrigger("ShowConstruction");
    AudioManager.Play(AudioManager.Track.Construction, gameObject);
  }

  private void FinishConstruction()
  {
    _construction = null;

    _animator.SetTrigger("HideConstruction");
  }

  public bool CancelConstruction()
  {
    if (_construction == null)
    {
      return(false);
    }

    PlayerController p = GetOwner();

    // Refund is in proportion to days left: gold 300, duration 4, 1 day left gives 300 * 0.25 =
    // 75.
    float compensation = (float)_daysToConstruct / _construction._duration;

    p.AddGold((int)(_construction._gold * compensation));

    _construction = null;

    _animator.SetTrigger("HideConstruction");

    AudioManager.Play(AudioManager.Track.Deconstruction, gameObject);

    return(true);
  }

  public Town.Construction GetNextStatus()
  {
    if (!_status.HasNext())
    {
      return(null);
    }

    return(TownStatsProvider.GetStatus((int)_status.Next()));
  }

  private bool BuyConstruction(Town.Construction construction)
  {
    if (CanConstruct(construction))
    {
      PayItem(construction);
      StartConstruction(construction);

      return(true);
    }

    return(false);
  }

  public bool BuyUpgrade()
  {
    if (!CanUpgrade())
    {
      return(false);
    }

    // CanUpgrade already ran the same CanConstruct check, so BuyConstruction succeeds here and its
    // result is not needed.
    BuyConstruction(GetNextStatus());

    return(true);
  }

  public bool BuyMigrate()
  {
    if (!CanMigrate())
    {
      return(false);
    }

    BuyConstruction(TownStatsProvider.GetMigrationStatus());

    return(true);
  }

  public bool Buy(Town.Item item)
  {
    Town.Construction construction = item as Town.Construction;

    if (construction != null)
    {
      return(BuyConstruction(construction));
    }

    Town.Unit unit = item as Town.Unit;

    if (unit != null)
    {
      return(BuyUnit(unit));
    }

    return(false);
  }

  public void Upgrade()
  {
    if (!_status.HasNext())
    {
      return;
    }

    Town.Construction upgradeTc = GetNextStatus();

    // Status advances before the effects apply, so LearnSpells in the effect list sees the new
    // level.
    _status = _status.Next();

    foreach (var e in upgradeTc._upgradeEffects)
    {
      // Effects are matched by name; names not listed here have no effect.
      if (e._name == "LearnSpells")
      {
        LearnSpells();
      }
      else if (e._name == "IncreaseProduction")
      {
        foreach (Town.Unit unit in _units)
        {
          unit.IncreaseProduction(e._value);
        }
      }
      else if (e._name == "IncreasePopulation")
      {
        _population += e._value;
      }
      else if (e._name == "IncreaseMana")
      {
        _spellPoints += e._value;
      }
    }

    UpdateModel();
  }

  public void Migrate()
  {
    _faction = GetOwner()._faction;
    // Production is rebuilt from the new faction's unit list at full production, so saved
    // production counts are lost; the production the upgrades built so far add is applied again.
    _units.Clear();

    LoadProducedUnits();

    for (int status = 1; status <= (int)_status; status++)
    {
      foreach (var e in TownStatsProvider.GetStatus(status)._upgradeEffects)
      {
        if (e._name == "IncreaseProduction")
        {
          foreach (Town.Unit unit in _units)
          {
            unit.IncreaseProduction(e._value);
          }
        }
      }
    }

    UpdateModel();
  }

  protected void UpdateModel()
  {
    string name = "settlementModel";

    if (_status != Status.Settlement)
    {
      name = _faction.GetName() + "TownModel";
    }

    // The model is recreated only when the prefab name changes, so repeated calls leave an
    // unchanged town alone.
    if (!_model || _model.name != name)
    {
      if (_model)
      {
        Destroy(_model);
      }

      _model = UnityHelper.CreatePrefab("worldMap/towns/" + name, transform, name);
    }
  }

  public string GetFortificationType()
  {
    if (_status > Status.Village)
    {
      return("stone");
    }

    if (_status == Status.Village)
    {
      return("palisade");
    }

    return("barricade");
  }

  private void CreateUnit(UnitStats unit)
  {
    // oldArmy keeps the original garrison so the event reports an army only when a new one was
    // created.
    ArmyController army = GetArmy(), oldArmy = army;

    if (army == null)
    {
      army = ArmyController.CreateNew(new List<UnitStats>(), Hex, GetOwner());

      army.AddUnit(unit);

      army.TurnToDirection(-gameObject.transform.right);
      // A new army copies the town's active state so it does not appear on a hidden town.
      army.gameObject.SetActive(gameObject.activeSelf);
    }
    else
    {
      army.AddUnit(unit);
    }


    army.UpdateModel();

    WorldUIController.EventOnArmyProduced((oldArmy == null) ? army : null);
  }

  /// <summary>
  /// Produce the specified unit.
  /// </summary>
  /// <param name="unit">Unit.</param>
  private void Produce(Town.Unit unit)
  {
    CreateUnit(UnitStats.Create(_faction.GetName(), unit._name, 1));

    // Only production is reduced here; it is refilled by RestoreProduction.
    unit._production--;
  }

  public void RessurectHero(HeroStats hero)
  {
    hero.Heal(hero.GetMaxLives());
    hero.RefreshMoves();
    hero.RefreshMana();

    CreateUnit(hero);
  }

  public void RestoreProduction()
  {
    foreach (Town.Unit unit in _units)
    {
      unit._production = unit._productionMax;
    }
  }

  private void LoadProducedUnits()
  {
    List<string> units = UnitStatsProvider.GetUnitNamesList(_faction, 0);

    foreach (string name in units)
    {
      UnitStats stats = UnitStatsProvider.GetUnit(_faction, name);

      // Level 0 units are never offered for sale.
      if (stats.Level == 0)
      {
        continue;
      }

      Town.Unit unit = new Town.Unit(stats);
      _units.Add(unit);
    }
  }

  private Town.Unit FindUnit(string name)
  {
    foreach (Town.Unit unit in _units)
    {
      if (unit._name == name)
      {
        return(unit);
      }
    }

    return(null);
  }

  private void SerializeUnits(XmlWriter writer)
  {
    writer.WriteStartElement("production");

    foreach (Town.Unit unit in _units)
    {
      // Only units below full production are written; on loading, unlisted units keep the maximum
      // set by LoadProducedUnits.
      if (unit._production == unit._productionMax)
      {
        continue;
      }

      writer.WriteElementString(unit._name, unit._production.ToString());
    }

    writer.WriteEndElement();
  }

  private void SerializeSpells(XmlWriter writer)
  {
    if (_spells.Count == 0)
    {
      return;
    }

    writer.WriteStartElement("spells");

    foreach (MagicAbility spell in _spells)
    {
      writer.WriteElementString("spell", spell.Name);
    }

    writer.WriteEndElement();
  }

  protected void SerializeBase(XmlWriter writer)
  {
    base.Serialize(writer);

    writer.WriteAttributeString("title", _title);
    writer.WriteAttributeString("status", ((int)_status).ToString());
  }

  /// <summary>
  /// Serializes the town to the specified stream.
  /// </summary>
  /// <param name="writer">Writer.</param>
  public override void Serialize(XmlWriter writer)
  {
    writer.WriteStartElement("town");
    SerializeBase(writer);

    // save faction for independents to reload
    string faction = _faction.GetName();
    writer.WriteAttributeString("faction", faction);

    if (_construction != null)
    {
      writer.WriteStartElement("construction");

      writer.WriteAttributeString("name", _construction._name);
      writer.WriteAttributeString("daysLeft", _daysToConstruct.ToString());

      writer.WriteEndElement();
    }

    SerializeSpells(writer);
    SerializeUnits(writer);

    writer.WriteEndElement();
  }

  /// <summary>
  /// Deserializes town by status in node.
  /// </summary>
  /// <param name="node">Node.</param>
  protected void DeserializeStatus(XmlNode node)
  {
    int status = XmlHelper.GetAttrInt(node, "status", 0);

    // Replays each upgrade in order so the upgrade effects are applied again; this needs Upgrade
    // to start from the initial status, and a saved status above the last one would never be
    // reached.
    while ((int)_status != status)
    {
      Upgrade();
    }

    XmlNode construction = node.SelectSingleNode(".//construction");

    if (construction != null)
    {
      string name = XmlHelper.GetAttr(construction, "name", null);
      int daysLeft = XmlHelper.GetAttrInt(construction, "daysLeft", 0);

      // Restores the saved days left; a missing or zero daysLeft starts the full duration.
      StartConstruction(TownStatsProvider.GetConstruction(name), daysLeft);
    }

    UpdateModel();
  }

  private void DeserializeUnits(XmlNode node)
  {
    if (node == null)
    {
      return;
    }

    foreach (XmlNode un in node)
    {
      Town.Unit unit = FindUnit(un.Name);

      unit._production = int.Parse(un.InnerText);
    }
  }

  private void DeserializeSpells(XmlNode node)
  {
    _spells.Clear();

    if (node == null)
    {
      return;
    }

    foreach (XmlNode sn in node)
    {
      _spells.Add(ConfigStatsProvider.GetSpell(sn.InnerText));
    }
  }

  /// <summary>
  /// Deserializes controller from the specified node.
  /// </summary>
  /// <param name="node">Node.</param>
  /// <param name="map">Map.</param>
  protected void DeserializeBase(XmlNode node, MapController map)
  {
    base.Deserialize(node, map);
  }

  public override void Deserialize(XmlNode node, MapController map)
  {
    DeserializeBase(node, map);

    _faction = new Faction(XmlHelper.GetAttr(node, "faction", null));
    _title = XmlHelper.GetAttr(node, "title", null);

    // Order matters: units must exist before status upgrades raise their production and before
    // saved production values are matched by name.
    LoadProducedUnits();
    DeserializeStatus(node);
    DeserializeSpells(node.SelectSingleNode(".//spells"));
    DeserializeUnits(node.SelectSingleNode(".//production"));
  }
}

namespace Town
{
  public class Item
  {
    public string _name;
    public string _title;
    public int _gold;

    public Item()
    {
    }

    public Item(Item i)
    {
      _name = i._name;
      _title = i._title;
      _gold = i._gold;
    }
  }

  /// <summary>
  /// Unit produced by the town.
  /// </summary>
  public class Unit : Item
  {
    public string _faction;
    public int _level;
    public int _production;
    public int _productionMax;

    public Unit(UnitStats stats)
    {
      _name = stats.Name;
      _faction = stats.UnitFaction;
      _title = stats.Title;
      _level = stats.Level;
      _gold = stats._goldCost;

      // Every unit starts with 2 per production cycle; IncreaseProduction raises both counts
      // together.
      _productionMax = _production = 2;
    }

    /// <summary>
    /// Increases the production.
    /// </summary>
    /// <param name="level">Level.</param>
    public void IncreaseProduction(int level)
    {
      // Only units of exactly the effect's level gain production.
      if(level != _level)
      {
        return;
      }

      _production ++;
      _productionMax ++;
    }
  }

  /// <summary>
  /// Town construction.
  /// </summary>
  public class Construction : Item
  {
    public class OnUpgradeEffect
    {
      public string _name;
      public string _title;
      public int _value;
      public string _info;
      public bool _guiVisible;
    }

    /// <summary>
    /// Description of the construction.
    /// </summary>
    public string _info;

    /// <summary>
    /// Build time in days.
    /// </summary>
    public int _duration;

    /// <summary>
    /// Describe what happens after upgrade.
    /// </summary>
    public List<OnUpgradeEffect> _upgradeEffects;

    protected Construction()
    {
    }

    public static Construction Create<T>(XmlNode node) where T:Construction
    {
      // Passing true allows the private constructors of Upgrade and Migration.
      T construction = Activator.CreateInstance(typeof(T), true) as T;
      construction.Load(node);

      return(construction);
    }

    protected void Load(XmlNode node)
    {
      _name = XmlHelper.GetAttr(node, "name", null);
      _title = XmlHelper.GetAttr(node, "title", _name);
      _gold = XmlHelper.GetAttrInt(node, "gold", 0);
      _duration = XmlHelper.GetAttrInt(node, "duration", 0);
      _upgradeEffects = new List<OnUpgradeEffect>();

      foreach (XmlNode propertyNode in node)
      {
        if (propertyNode.Name == "info")
        {
          _info = propertyNode.InnerText;
        }
        else if (propertyNode.Name == "builtEffect")
        {
          OnUpgradeEffect effect = new OnUpgradeEffect();

          effect._name = XmlHelper.GetAttr(propertyNode, "name", null);
          effect._title = XmlHelper.GetAttr(propertyNode, "title", null);
          effect._value = XmlHelper.GetAttrInt(propertyNode, "value", 0);
          effect._info = XmlHelper.GetAttr(propertyNode, "info", null);
          effect._guiVisible = XmlHelper.GetAttrBool(propertyNode, "guiVisible", true);

          _upgradeEffects.Add(effect);
        }
      }
    }

    public virtual void Construct(TownController town)
    {
      // abstract definition method
    }
  }

  /// <summary>
  /// Upgrade town construction.
  /// </summary>
  public class Upgrade : Construction
  {
    private Upgrade()
    {
    }

    public override void Construct(TownController town)
    {
      EventController.OnTownUpgrade(town, this);
    }
  }

  /// <summary>
  /// Migrate the town to player faction.
  /// </summary>
  public class Migration : Construction
  {
    private Migration()
    {
    }

    public override void Construct(TownController town)
    {
      EventController.OnTownMigrate(town, this);
    }
  }
}
