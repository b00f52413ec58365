/*
 * Models an army on the world map as a list of unit slots, each empty or holding an ArmyUnit that
 * pairs unit stats with an active flag. Strength, moves, upkeep, income and the displayed model
 * are all computed by walking these slots. The active flags decide which units count for moves,
 * which count as the attacker's strength in VictoryChance, and which stay when inactive units are
 * split off into a new army. While a ship is attached, moves, max moves, the water passive and the
 * model come from the ship. SetField updates visibility, reports entry into foreign domains, and
 * asks the world UI for a battle when a hostile army occupies or guards the entered cell.
 * Serialize writes one element per slot, with "none" for empty ones, and Deserialize rebuilds the
 * slots in that same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Xml;

public class ArmyController : MovingUnitController
{
  /// <summary>
  /// One slot's content: the unit stats plus whether the unit belongs to the currently active
  /// group. OnDestroy passes a hero to the owner's RessurectHero; other unit types are simply
  /// discarded.
  /// </summary>
  public class ArmyUnit {
    public UnitStats _desc;
    public bool   _isActive;
    public ArmyUnit(UnitStats desc, bool active) {
      _desc = desc;
      _isActive = active;
    }
    public void OnDestroy(PlayerController owner) {
      if (_desc.GetUnitType() == UnitStats.Type.HERO) {
        owner.RessurectHero(_desc as HeroStats);
      }
    }
  }
  /// <summary>
  /// Number of slots that SetUnits builds and that RemoveDeadUnits, SplitByActive and AbsorbArmy
  /// loop over. AddUnit's fixed index order also assumes six slots.
  /// </summary>
  public static int MaxUnitCount = 6;

  MoveOrBattleAbility  _mainAbility = new MoveOrBattleAbility();
  List<ArmyUnit>       _units = new List<ArmyUnit>();
  /// <summary>
  /// Player indexes whose domain this army has already been reported entering. NewWorldRound clears
  /// it, so each foreign domain is announced at most once per round.
  /// </summary>
  List<int>            _enteredDomains = new List<int>();
  /// <summary>
  /// While set, Moves, GetMaxMoves, HasPassive and UpdateModel take their values from the ship
  /// instead of the units.
  /// </summary>
  ShipController       _ship;
  GameObject           _cursor;
  AudioSource          _walkSound;

  public override Ability MainAttackAbility {
    get {
      return _mainAbility;
    }
  }

  /// <summary>
  /// A hero counts only while not dead; the experience split in AddExperience relies on this.
  /// </summary>
  bool IsValidHero(ArmyUnit unit) {
    return unit != null && !unit._desc.IsDead() && unit._desc.GetUnitType() == UnitStats.Type.HERO;
  }
  /// <summary>
  /// Splits the amount evenly among living heroes using integer division, so 7 shared by two heroes
  /// gives each 3 and the remainder is lost. With no living hero, nUnits stays 0, but the division
  /// is only evaluated inside the loop for a valid hero, so it never runs.
  /// </summary>
  public void AddExperience(int amount) {
    int nUnits = 0;
    foreach (ArmyUnit unit in _units) {
      if (IsValidHero(unit)) {
        ++nUnits;
      }
    }
    foreach (ArmyUnit unit in _units) {
      if (!IsValidHero(unit)) {
        continue;
      }
      HeroStats hero = unit._desc as HeroStats;
      hero.AddExperience(amount / nUnits, GetOwner());
    }
  }
  public override bool CanPassThrough(MovingUnitController unit) {
    // A dead army, meaning one with no unit that has lives left, can also be passed through.
    return base.CanPassThrough(unit) || IsDead();
  }
  /// <summary>
  /// The gold always goes to the owner. The artifact is only kept when the army has a hero to carry
  /// it.
  /// </summary>
  public void AddReward(Reward reward) {
    GetOwner().AddGold(reward.GetGold());
    Artifact artifact = reward.GetArtifact();
    HeroStats hero = GetHero() as HeroStats;
    if (artifact != null && hero != null) {
      hero.AddArtifact(artifact);
    }
  }
  /// <summary>
  /// With onlyActive set, only units in the active group count. VictoryChance uses this for the
  /// attacker only; the defender's whole army counts.
  /// </summary>
  public float GetArmyStrength(bool onlyActive = false) {
    float strength = 0.0f;
    foreach (ArmyUnit unit in _units) {
      if (unit != null && unit._desc != null) {
        if (!onlyActive || unit._isActive) {
          strength += unit._desc.GetStrength();
        }
      }
    }
    return strength;
  }
  public int GetExperienceForAllUnits() {
    int exp = 0;
    foreach (ArmyUnit unit in _units) {
      if (unit != null && unit._desc != null) {
        exp += unit._desc.ExperienceFor();
      }
    }
    return exp;
  }
  public virtual Reward GetReward() {
    Reward reward = new Reward();
    foreach (ArmyUnit unit in _units) {
      if (unit != null) {
        reward.AddGold(unit._desc.GoldFor());
      }
    }
    return reward;
  }
  public static float  VictoryChance(ArmyController srcArmy, ArmyController tgtArmy) {
    if (tgtArmy == null) { // empty field
      return 1.0f;
    }
    if (srcArmy == null) { // src not defined
      return 0.0f;
    }
    float srcStrength = srcArmy.GetArmyStrength(true);
    float tgtStrength = tgtArmy.GetArmyStrength();
    float strDiff = srcStrength - tgtStrength;
    // The difference is scaled by the attacker's own strength. Attacker 100 vs defender 50 gives
    // 0.75, equal strength gives 0.5, and 100 vs 300 gives -0.5, which the clamp turns into 0.
    float victory = 0.5f + 0.5f*strDiff/srcStrength;
    return MathHelper.Clamp(victory, 0.0f, 1.0f);
  }
  //-------------------------------------------
  public override int Moves {
    // The smallest current moves among active units, starting from a cap of 100. If no unit is
    // active, the result is 100. A missing list gives 0.
    get {
      if (_units == null) {
        return 0;
      }
      if (_ship) {
        return _ship.GetMoves();
      }
      int moves = 100;
      foreach (ArmyUnit unit in _units) {
        if (unit != null && unit._desc != null && unit._isActive && unit._desc.GetMoves() < moves) {
          moves = unit._desc.GetMoves();
        }
      }
      return moves;
    }
  }
  /// <summary>
  /// The same minimum over active units, but for maximum moves. Unlike Moves, a missing list
  /// returns the 100 cap here.
  /// </summary>
  public override int GetMaxMoves() {
    int moves = 100;
    if (_units == null) {
      return moves;
    }
    if (_ship) {
      return _ship.GetMaxMoves();
    }
    foreach (ArmyUnit unit in _units) {
      if (unit != null && unit._isActive) {
        int uMoves = unit._desc.GetMaxMoves();
        if (uMoves < moves) {
          moves = uMoves;
        }
      }
    }
    return moves;
  }
  /// <summary>
  /// Move points are spent by the ship and by every unit, active or not, and then by the base
  /// controller.
  /// </summary>
  public override bool Exhaust(int movePoints) {
    if (_ship) {
      _ship.Exhaust(movePoints);
    }
    foreach (ArmyUnit unit in _units) {
      if (unit != null) {
        unit._desc.Exhaust(movePoints);
      }
    }
    return base.Exhaust(movePoints);
  }
  public void RefreshLives() {
    foreach (ArmyUnit unit in _units) {
      if (unit != null) {
        unit._desc.Heal(unit._desc.GetMaxLives());
      }
    }
  }
  public void RefreshMoves() {
    foreach (ArmyUnit unit in _units) {
      if (unit != null) {
        unit._desc.RefreshMoves();
      }
    }
  }
  public bool HasHero() {
    foreach (ArmyUnit unit in _units) {
      if (unit != null && unit._desc.GetUnitType() == UnitStats.Type.HERO) {
        return true;
      }
    }
    return false;
  }
  public UnitStats GetHero() {
    foreach (ArmyUnit unit in _units) {
      if (unit != null && unit._desc.GetUnitType() == UnitStats.Type.HERO) {
        return unit._desc;
      }
    }
    return null;
  }
  /// <summary>
  /// Only the MoveOnWater passive is ever reported, and only while a ship is attached.
  /// </summary>
  public override bool HasPassive<T>() {
    return typeof(T) == typeof(MoveOnWater) && _ship != null;
  }
  public void SetShip(ShipController ship) {
    // A new ship is only accepted when none is attached, and null always clears the current one.
    // The model is refreshed either way.
    if (_ship == null || ship == null) {
      _ship = ship;
    }
    UpdateModel();
  }
  /// <summary>
  /// Runs at the start of each world round. Every unit gets its moves and mana back. Units heal
  /// fully when the cell is based by a town, otherwise by a quarter of max lives rounded down, so
  /// 10 max lives heals 2.
  /// </summary>
  public void NewWorldRound() {
    HexagonController hex = GetField().GetComponent<HexagonController>();
    TownController town = hex.BasedBy ? hex.BasedBy.GetComponent<TownController>() : null;
    foreach (ArmyUnit unit in _units) {
      if (unit != null) {
        unit._desc.RefreshMoves();
        unit._desc.RefreshMana();
        int lives = unit._desc.GetMaxLives();
        unit._desc.Heal(town ? lives : (int)(0.25f*lives));
      }
    }
    if (_ship) {
      _ship.Refresh();
    }
    _enteredDomains.Clear();
  }

  /// <summary>
  /// Marks every neighbour of the army's cell as guarded by this army. SetField then treats
  /// stepping onto those cells as meeting this army. SetOwner calls this only for independent
  /// owners.
  /// </summary>
  protected virtual void GuardField() {
    WorldHexagonController hex1 = Hex.GetComponent<WorldHexagonController>();
    WorldMapController map = hex1.GetWorldMap();
    for (int i = 0; i < map.NumNeighbours; ++i) {
      HexagonController h = hex1.FindNeighbour(i, true);
      WorldHexagonController hex = h.GetComponent<WorldHexagonController>();
      hex.GuardedBy = this;
    }
  }
  /// <summary>
  /// Reparents the army under the player's armies transform and registers it with the player. A
  /// human owner gets a cursor; switching to any other owner destroys an existing cursor.
  /// </summary>
  public override void SetOwner(PlayerController player) {
    base.SetOwner(player);
    transform.SetParent(player._armies);
    player.AddArmy(this);
    if (GetOwner().IsIndependents()) {
      GuardField();
    }
    if (GetOwner().IsHuman()) {
      _cursor = ArmyCursor.Create(this).gameObject;
    }
    else if (_cursor) {
      Destroy(_cursor);
    }
  }
  public TownController GetTown() {
    return Hex.BasedBy ? Hex.BasedBy.GetComponent<TownController>() : null;
  }
  /// <summary>
  /// The first hero in slot order wins at once. Without a hero, the highest-level unit wins, with
  /// ties going to the earlier slot because the comparison is strict. UpdateModel uses the result
  /// to pick the model.
  /// </summary>
  public UnitStats GetMainUnit() {
    ArmyUnit mainUnit = null;
    foreach (ArmyUnit unit in _units) {
      if (unit != null) {
        if (unit._desc.GetUnitType() == UnitStats.Type.HERO) {
          return unit._desc;
        }
        if (mainUnit == null || (mainUnit._desc.Level < unit._desc.Level)) {
          mainUnit = unit;
        }
      }
    }
    return mainUnit != null ? mainUnit._desc : null;
  }
  /// <summary>
  /// Slots are tried centre first. A matching type anywhere merges into that stack; otherwise the
  /// first empty slot takes it, and the model is refreshed. If nothing fits, the unit is dropped.
  /// </summary>
  public void AddUnit(UnitStats unitDesc) {
    // Indexes the first six slots directly, so the list must already hold at least six entries, as
    // SetUnits and serialization normally provide.
    List<int> indexes = new List<int>() { 2, 3, 1, 4, 0, 5 };
    // Computed over all slots before the loop. This way an empty slot met earlier in the order is
    // skipped when a matching stack sits in a later slot.
    bool newKind = !_units.Exists(u => u != null && UnitStats.EqualType(unitDesc, u._desc));
    foreach (int i in indexes) {
      if (_units[i] == null && newKind) {         // empty slot found
        _units[i] = new ArmyUnit(unitDesc, true);
        UpdateModel();
        break;
      }
      if (_units[i] != null && UnitStats.EqualType(unitDesc, _units[i]._desc)) {
        _units[i]._desc.AddUnit(unitDesc);
        break;
      }
    }
    // The flag is animated whether or not the unit found a place.
    AnimateFlag();
  }
  /// <summary>
  /// Moves count units from one slot to another. A new target stack is created with count 1, so one
  /// less is added afterwards; a source or target ending at zero is emptied.
  /// </summary>
  public void SplitUnits(int from, int to, int count) {
    if (count == 0) {
      return;
    }
    ArmyUnit unit = _units[from];
    if (unit == null) {
      return;
    }
    // Example: a slot holds 5 and 2 are moved to an empty slot. The source drops to 3, the new
    // stack starts at 1, count becomes 1, and the target ends at 2.
    unit._desc._count -= count;
    if (unit._desc._count == 0) {
      // RemoveUnit only clears the slot. The local reference still holds the stats, so a new
      // target stack can copy its faction and name.
      RemoveUnit(from);
    }
    if (_units[to] == null) {
      UnitStats desc = UnitStats.Create(unit._desc.UnitFaction, unit._desc.Name, 1);
      _units[to] = new ArmyUnit(desc, true);
      --count;
    }
    _units[to]._desc._count += count;
    if (_units[to]._desc._count == 0) {
      RemoveUnit(to);
    }
    WorldUIController.EventOnArmyChanged(null);
  }
  /// <summary>
  /// Returns the removed unit so a caller can put it elsewhere with SetUnit.
  /// </summary>
  public ArmyUnit RemoveUnit(int index) {
    ArmyUnit unit = _units[index];
    _units[index] = null;
    return unit;
  }
  public void SetUnit(ArmyUnit unit, int index) {
    _units[index] = unit;
  }
  /// <summary>
  /// Always builds exactly MaxUnitCount slots. A shorter list is padded with empty slots and
  /// entries past the sixth are ignored.
  /// </summary>
  public void SetUnits(List<UnitStats> units) {
    _units = new List<ArmyUnit>();
    for (int i = 0; i < MaxUnitCount; ++i) {
      if (i >= units.Count || units[i] == null) {
        _units.Add(null);
      }
      else {
        _units.Add(units.Count > i ? new ArmyUnit(units[i], true) : null);
      }
    }
  }
  public List<ArmyUnit> GetUnits() {
    return _units;
  }
  /// <summary>
  /// Counts occupied slots, meaning stacks, optionally filtered. GetRealUnitsCount sums the stack
  /// sizes instead, so stacks of 3 and 4 give 2 here and 7 there.
  /// </summary>
  public int GetUnitsCount(Func<ArmyUnit, bool> func = null) {
    int count = 0;
    foreach (ArmyUnit unit in _units) {
      if (unit != null) {
        if (func == null || func(unit)) {
          ++count;
        }
      }
    }
    return count;
  }
  public int GetRealUnitsCount() {
    int res = 0;
    foreach (ArmyUnit unit in _units) {
      if (unit != null) {
        res += unit._desc._count;
      }
    }
    return res;
  }
  public UnitStats GetUnit(int index) {
    return _units[index] != null ? _units[index]._desc : null;
  }
  public ArmyUnit GetArmyUnit(int index) {
    return _units[index] != null ? _units[index] : null;
  }
  /// <summary>
  /// True when no slot holds a unit with lives above zero, which includes an army whose slots are
  /// all empty.
  /// </summary>
  public override bool IsDead() {
    return !_units.Exists(un => un != null && un._desc != null && un._desc.GetLives() > 0);
  }
  /// <summary>
  /// Upkeep is charged per unit in a stack: per-unit upkeep times the stack count.
  /// </summary>
  public int GetUpkeep() {
    int upkeep = 0;
    for (int i = 0; i < _units.Count; ++i) {
      upkeep += _units[i] != null ? _units[i]._desc.UpkeepPerUnit()*_units[i]._desc.GetCount() : 0;
    }
    return upkeep;
  }
  public int GetIncome(ResourceType resource) {
    int income = 0;
    for (int i = 0; i < _units.Count; ++i) {
      income += _units[i] != null ? _units[i]._desc.GetIncome(GetOwner(), resource) : 0;
    }
    return income;
  }
  /// <summary>
  /// Unity's Destroy takes effect at the end of the frame, so GetOwner still works on the following
  /// line for the ownership update.
  /// </summary>
  public void Destroy() {
    transform.SetParent(null);
    Destroy(gameObject);
    GetOwner().OnChangeOwnership();
  }
  /// <summary>
  /// Units with no lives run ArmyUnit.OnDestroy, which resurrects heroes for the owner, before
  /// their slot is cleared. An army left empty destroys itself. Otherwise the model is refreshed
  /// because the main unit may have changed.
  /// </summary>
  public void RemoveDeadUnits() {
    for (int i = 0; i < MaxUnitCount; ++i) {
      if (_units[i] != null && _units[i]._desc.GetLives() <= 0) {
        _units[i].OnDestroy(GetOwner());
        _units[i] = null;
      }
    }
    if (GetUnitsCount() == 0) {
      Destroy();
    }
    else {
      UpdateModel();
    }
  }
  /// <summary>
  /// Without a ship, the model follows GetMainUnit's faction and name, and nothing happens when
  /// there is no ModelObjectController or no unit. With a ship, the ship's object becomes the
  /// model.
  /// </summary>
  public void UpdateModel() {
    if (_ship == null) {
      ModelObjectController modelCtrl = GetComponent<ModelObjectController>();
      UnitStats mainUnit = GetMainUnit();
      if (modelCtrl == null || mainUnit == null) {
        return;
      }
      modelCtrl.SetModel(mainUnit.UnitFaction, mainUnit.Name);
    }
    else {
      SetModel(_ship.gameObject);
    }
  }
  /// <summary>
  /// Leaves the ship on the army's current cell. _model is cleared so UpdateModel shows the army's
  /// own unit again.
  /// </summary>
  public void Disembark() {
    if (!_ship) {
      return;
    }
    _ship.SetField(GetField(), false);
    _ship = null;
    _model = null;
    UpdateModel();
  }

  public override bool MovingTo(HexagonController hexagon) {
    WorldHexagonController hex = hexagon ? hexagon.GetComponent<WorldHexagonController>() : null;
    // Stepping from a ship onto a cell that is not water disembarks first.
    if (_ship != null && hex && !hex.IsWater()) {
      Disembark();
    }
    // check portal, maybe not the best place for it
    WorldHexagonController hex1 = Hex as WorldHexagonController;
    PortalController portal  = hex1 ? hex1.BasedBy as PortalController : null;
    // When the current cell's base is a portal whose target is the destination, the portal moves
    // the army and the normal move is skipped.
    if (portal != null && portal.GetTarget() == hex) {
      portal.OnMovedOn(this);
      return true;
    }
    return base.MovingTo(hexagon);
  }
  public override void OnStartMoving() {
    base.OnStartMoving();
  }
  public override void OnEndMoving() {
    base.OnEndMoving();
  }
  void OnEnterDomain(PlayerController domainOwner) {
    PlayerController owner = GetOwner();
    // Each side gets a news message only for another player's domain not yet entered this round.
    if (domainOwner && domainOwner != owner && !_enteredDomains.Contains(domainOwner.GetIndex())) {
      domainOwner.AddNews(owner.name + " 军队进入你的领地.", owner, transform);
      owner.AddNews("你的军队进入 " + domainOwner.name + " 领地.", domainOwner, transform);
      _enteredDomains.Add(domainOwner.GetIndex());
    }
  }
  void OnLeaveDomain(PlayerController domainOwner) {

  }
  public void OnBattleStart() {
    foreach(ArmyUnit unit in _units) {
      if (unit != null) {
        unit._desc.OnBattleStart();
      }
    }
  }
  public override bool SetField(GameObject hexagon, bool ignoreMovingOn = false) {
    // Read before the base call so they describe the cell being left and whoever stood on the
    // target beforehand.
    WorldHexagonController oldHex = Hex ? Hex.GetComponent<WorldHexagonController>() : null;
    WorldHexagonController hex = hexagon ? hexagon.GetComponent<WorldHexagonController>() : null;
    GameObjectController occupant = hex ? hex.OccupiedBy : null;
    bool res = base.SetField(hexagon, ignoreMovingOn);

    if (!hexagon) { // left current cell
      return false;
    }
    WorldMapController map = hex.GetWorldMap();
    PlayerController owner = GetOwner();
    // Independent armies neither reveal the map nor report domain entry.
    if (owner && !owner.IsIndependents()) {
      map.SetVisibility(owner, hex, GetVisibleDistance(), owner.IsHuman());
      if (oldHex && (oldHex.GetDomainOwner() != hex.GetDomainOwner())) { // entered new domain
        OnEnterDomain(hex.GetDomainOwner());
      }
    }
    if (map.Game && GetOwner() != null) {
      WorldUIController worldUI = map.Game._ui.GetComponent<WorldUIController>();
      // The occupant's army is checked first; an empty cell falls back to the army guarding it.
      // Meeting another owner's army stops the current action and requests a battle. A true result
      // tells the caller the action was interrupted.
      ArmyController armyAtHex = occupant != null ? occupant.GetComponent<ArmyController>() : hex.GuardedBy;
      if (armyAtHex && armyAtHex.GetOwner() != GetOwner()) {
        worldUI.StopAction();
        worldUI.WantToBattle(this, armyAtHex, oldHex);
        res = true;
      }
      if (map.CheckTriggersOnMove(hex)) {
        worldUI.StopAction();
        res = true;
      }
    }
    return res;
  }
  //-----active group-----------------------------------
  public void ActivateUnit(int index, bool active) {
    // Indexes out of range and empty slots are ignored.
    if (index >= 0 && index < _units.Count && _units[index] != null) {
      _units[index]._isActive = active;
    }
  }
  public void ActivateUnit(ArmyUnit unit, bool active) {
    // Matches by reference. A unit not in this army, or null, is ignored.
    int index = unit != null ? _units.FindIndex(u => u == unit) : -1;
    if (index >= 0) {
      _units[index]._isActive = active;
    }
  }
  public void ActivateAll() {
    foreach(ArmyUnit unit in _units) {
      ActivateUnit(unit, true);
    }
  }
  /// <summary>
  /// Only the given unit stays active. Passing null or a foreign unit deactivates every unit.
  /// </summary>
  public void DeactivateOthers(ArmyUnit unit) {
    foreach(ArmyUnit u in _units) {
      if (u != null) {
        u._isActive = u == unit;
      }
    }
  }
  public bool SomeActive() {
    // Empty slots are ignored. SomeActive is false for an army with no units, while AllActive is
    // true for one.
    foreach (ArmyUnit unit in _units) {
      if (unit != null && unit._isActive) {
        return true;
      }
    }
    return false;
  }
  public bool AllActive() {
    foreach (ArmyUnit unit in _units) {
      if (unit != null && !unit._isActive) {
        return false;
      }
    }
    return true;
  }
  /// <summary>
  /// Moves inactive units into a new army on the same cell and keeps the active ones in their
  /// slots, with slot positions preserved through src_units. This army's field is cleared before
  /// CreateNew places the new army on oldHex. Returns null when nothing is inactive.
  /// </summary>
  public ArmyController SplitByActive() {
    if (AllActive()) {
      return null;
    }
    List<UnitStats> src_units = new List<UnitStats>();
    for (int i = 0; i < MaxUnitCount; ++i) {
      ArmyUnit unit = _units[i];
      if (unit != null && !unit._isActive) {
        src_units.Add(unit._desc);
        _units[i] = null;
      }
      else {
        src_units.Add(null);
      }
    }
    UpdateModel();
    ModelObjectController modelCtrl = GetComponent<ModelObjectController>();
    HexagonController oldHex = modelCtrl.Hex;
    modelCtrl.SetField(null);

    ArmyController other = CreateNew(src_units, oldHex, GetOwner());
    WorldUIController.EventOnArmyChanged(null);
    return other;
  }
  public override bool CanBeJoinedBy(GameObjectController obj) {
    ArmyController army = obj != null ? obj.GetComponent<ArmyController>() : null;
    // Joining needs the same owner and room for the joiner's active units.
    return army != null && army.GetOwner() == GetOwner() && CanAbsorb(army);
  }
  public bool HasUnit(string unitName) {
    return _units.Exists(unit => unit != null && unit._desc != null && unit._desc.Name == unitName);
  }
  public bool IsFull() {
    return GetUnitsCount() == MaxUnitCount;
  }
  /// <summary>
  /// Counts the stacks this army would have after taking tgtArmy's active units; types already
  /// present merge and add nothing. Example: 5 stacks plus one known type and one new type gives 6,
  /// which is allowed, while two new types give 7, which is refused.
  /// </summary>
  public bool CanAbsorb(ArmyController tgtArmy) {
    int ourCntUnit = GetUnitsCount();
    foreach (ArmyUnit tUnit in tgtArmy.GetUnits()) {
      if (tUnit != null && tUnit._isActive) {
        if (!_units.Exists(u => u != null && UnitStats.EqualType(u._desc, tUnit._desc))) { // new unit
          ++ourCntUnit;
        }
      }
    }
    return ourCntUnit <= MaxUnitCount;
  }
  public bool AbsorbArmy(ArmyController srcArmy) {
    if (!CanAbsorb(srcArmy)) {
      if (GetOwner().IsHuman()) {
        Modals.Open(EventWindow.Create("Join armies", "无法加入，单位太多了.", true));
      }
      return false;
    }
    // Only active units move over; inactive ones stay in the source army.
    for (int i = 0; i < MaxUnitCount; ++i) {
      if (srcArmy._units[i] == null || !srcArmy._units[i]._isActive) {
        continue;
      }
      AddUnit(srcArmy._units[i]._desc);
      srcArmy._units[i] = null;
    }
    UpdateModel();
    HexagonController oldHex = Hex;
    // Leaves its cell and re-enters it with ignoreMovingOn set after the model changes.
    SetField(null);
    SetField(oldHex == null ? null : oldHex.gameObject, true);
    // A source left with no units is taken off its cell, detached and destroyed. One that kept
    // inactive units stays.
    if (srcArmy.GetUnitsCount() == 0) {
      srcArmy.SetField(null);
      srcArmy.transform.SetParent(null);
      Destroy(srcArmy.gameObject);
    }
    WorldUIController.EventOnArmyChanged(null);
    return true;
  }

  /// <summary>
  /// Order matters: units must exist before SetOwner and UpdateModel use them. Placement on the map
  /// through EventController happens only when a cell is given.
  /// </summary>
  public static ArmyController CreateNew(List<UnitStats> units, HexagonController hex, PlayerController player) {
    GameObject go = UnityHelper.CreatePrefab("worldMap/armies/armyPrefab");
    ArmyController ctrl = go.GetComponent<ArmyController>();
    ctrl.SetUnits(units);
    ctrl.SetOwner(player);
    ctrl.UpdateModel();
    if (hex != null) {
      EventController.OnUnitMoved(ctrl, hex,true);
    }
    return ctrl;
  }
  /// <summary>
  /// Base data is written first, then one child per slot in slot order, with "none" marking empty
  /// slots so that Deserialize restores positions.
  /// </summary>
  public override void Serialize(XmlWriter writer) {
    writer.WriteStartElement("army");
    base.Serialize(writer);
    foreach (ArmyUnit unit in _units) {
      if (unit == null) {
        writer.WriteElementString("none", string.Empty);
      }
      else {
        unit._desc.Serialize(writer);
      }
    }
    writer.WriteEndElement();
  }
  public override void Deserialize(XmlNode node, MapController map) {
    base.Deserialize(node, map);
    _units = new List<ArmyUnit>();
    // Every child node becomes a slot. A unit whose faction and type cannot be created is logged
    // and left as an empty slot.
    foreach (XmlNode unit in node.ChildNodes) {
      ArmyUnit u = null;
      if (unit.Name != "none") {
        string faction = XmlHelper.GetAttr(unit, "faction");
        string type    = XmlHelper.GetAttr(unit, "type");
        UnitStats desc = UnitStats.Create(faction, type, 1);
        if (desc != null) {
          u = new ArmyUnit(desc, true);
          u._desc.Deserialize(unit);
        }
        else {
          print("Error: unit not found. Faction:" + faction + " type:" + type);
        }
      }
      _units.Add(u);
    }
    UpdateModel();
    transform.localRotation = Quaternion.identity;
    // The saved rotation is applied to the model around the vertical axis; the army itself is
    // reset to no rotation.
    if (_model) {
      _model.transform.localRotation = Quaternion.AngleAxis(XmlHelper.GetAttrFloat(node, "rotation", 0.0f), Vector3.up);
    }
  }
}
