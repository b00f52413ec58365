/*
 * Runs the world map screen on top of GameUIController. Awake wires up the named child panels. A
 * human turn runs from NewTurn through the new-turn window and OnNewTurn, then OnEndTurn,
 * PreEndTurn and a delayed EndTurn. The click handlers route hexes to towns, armies and visitable
 * places, and SelectUnit keeps the army panel and selection cursor matched to the selected army.
 * StoreState and RestoreState set the camera, night and selection aside while the screen is left,
 * and AutoResolveBattle settles battles that have no human side at once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class WorldUIController : GameUIController
{
	delegate void ArmyAction (ArmyController army);
	/// <summary>
	/// The event is static, so raisers need no instance; EventOnArmyChanged and EventOnArmyProduced
	/// both invoke it directly and so need a controller that subscribed in Awake.
	/// </summary>
	static event ArmyAction OnArmyChanged;

	public static void EventOnArmyChanged (ArmyController army)
	{
		OnArmyChanged (army);
	}
	public static void EventOnArmyProduced (ArmyController army)
	{
		OnArmyChanged (army);
	}
	GameMenuController _gameMenu;

	ArmyPanelController _armyPanel;

	KingdomPanelController _kingdomPanel;

	TownPanelController _townPanel;

	ResourcesPanel _resourcesPanel;

	DatePanelController _datePanel;

	TurnPanelController _turnPanel;

	DirectionsController _directions;

	public Animator _buttonEndTurnAnimator;

	public Animator _buttonGameMenuAnimator;

	public GameObject _armySelectionCursor;

	/// <summary>
	/// Set by OnNewGame and OnLoadGame and cleared by NewRound before base.NewRound runs; NewTurn
	/// reads it to place a singleplayer human's camera.
	/// </summary>
	bool _firstRound;

	/// <summary>
	/// Kept so that OnDestroy removes the same delegate Awake added; otherwise the static event
	/// would keep calling a destroyed controller.
	/// </summary>
	ArmyAction _delegateArmyAction;

	public void SetRound (int value)
	{
		_roundNumber = value;
		_datePanel.SetRound (_roundNumber);
	}

	void Awake ()
	{
		// Each named child must exist; otherwise GetComponent is called on a null Find result.
		_gameMenu = transform.Find ("gameMenu").GetComponent<GameMenuController> ();
		_armyPanel = transform.Find ("armyPanel").GetComponent<ArmyPanelController> ();
		_kingdomPanel = transform.Find ("kingdomPanel").GetComponent<KingdomPanelController> ();
		_townPanel = transform.Find ("townPanel").GetComponent<TownPanelController> ();
		_resourcesPanel = transform.Find ("resourcesPanel").GetComponent<ResourcesPanel> ();
		_datePanel = transform.Find ("datePanel").GetComponent<DatePanelController> ();
		_turnPanel = transform.Find ("turnPanel").GetComponent<TurnPanelController> ();
		_directions = transform.Find ("directions").GetComponent<DirectionsController> ();
		_delegateArmyAction = (ArmyController army) => {
			if (army != null) {
				SelectUnit (army.gameObject);
			}
			Refresh ();
		};
		OnArmyChanged += _delegateArmyAction;
	}

	void OnDestroy ()
	{
		OnArmyChanged -= _delegateArmyAction;
	}

	public override void Update ()
	{
		base.Update ();

		if (IsActionInProgress ())
		{
			// 시작 모드를 선택하는 창이 열려 있더라도 0번 플레이어의 touch, mouse 입력을 인식하는 문제가 있음.
			if (Modals.IsThereAnyModal ())
				StopAction ();
			return;
		}

		bool isQuitTurn = false;
		// WorldThink runs only when no blocking modal is open. A true result ends the turn through
		// EndTurn directly, which skips PreEndTurn's night switch, UI hiding and delay.
		if (CurrentPlayer () != null && !Modals.IsThereBlockingModal ()) {
			isQuitTurn = CurrentPlayer().WorldThink (this, _playground.GetComponent<WorldMapController> ());
			if (isQuitTurn) {
				EndTurn ();
			}
		}
	} 

	public WorldState StoreState ()
	{
		ArmyController army = _selectedUnit as ArmyController;

		WorldState state = new WorldState ();
		state._cameraPosition = _camera.GetPosition ();
		// Night is read before the switch to day below, so RestoreState can bring night back.
		state._isNight = DayTimeController.IsNight ();
		if (army != null && army.GetOwner () == CurrentPlayer()) {
			state._selectedArmy = _selectedUnit;
		}
		if (state._isNight) {
			DayTimeController.SetDay ();
		}

		// Убираем выделения сохраняемых объектов на сцене.
		SelectUnit (null);

		if (CurrentPlayer().IsHuman()) {
			HideUserInterface ();
			_resourcesPanel.Hide ();
		} else {
			_turnPanel.Hide ();
		}

		return state;
	}

	/// <summary>
	/// Undoes StoreState: the stored army is reselected only if it is still present and alive,
	/// night comes back if it was stored, the camera returns to its stored position, and then
	/// state.Reset is called.
	/// </summary>
	public void RestoreState (WorldState state)
	{
		// Выделяем выделенный на прошлом экране юнит
		if (state._selectedArmy && !state._selectedArmy.IsDead()) {
			SelectUnit (state._selectedArmy.gameObject);
		} else {
			SelectUnit (null);
		}

		if (state._isNight) {
			DayTimeController.SetNight ();
		}
		_camera.SetPosition(state._cameraPosition);
		state.Reset ();

		if (CurrentPlayer().IsHuman()) {
			ShowUserInterface ();
			_resourcesPanel.Show ();
		} else {
			_turnPanel.Show();
		}
		UpdateVisibility ();
	}

	public void UpdateVisibility ()
	{
		WorldMapController playgroundController = _playground.GetComponent<WorldMapController>();
		playgroundController.UpdateVisibility( CurrentPlayer() );
	}
	public void HideVisibility ()
	{
		WorldMapController playgroundController = _playground.GetComponent<WorldMapController>();
		playgroundController.HideVisibility();
	}
		
        public void Refresh ()
	{
		// A null, dead or destroyed selection is cleared. Otherwise the selection is treated as an
		// army and shown in the army panel for a human owner. The kingdom army list is rebuilt on
		// every call.
		if (_selectedUnit == null || _selectedUnit.IsDead () || _selectedUnit.gameObject == null) {
			SelectUnit (null);
		} else if (_selectedUnit) {
			ArmyController selectedArmy = _selectedUnit.GetComponent<ArmyController>();
			if (selectedArmy.GetOwner().IsHuman()) {
				_armyPanel.SetArmy (selectedArmy);
			}
		}
		_kingdomPanel.RecreateArmies (_currentPlayer);
	}

	public override void Activate ()
	{
		base.Activate ();
		_camera.Initialize (true, false);
	}

	public override void Deactivate ()
	{
		_armyPanel.SetArmy (null);
		base.Deactivate ();
	}

	public void OnNewGame ()
	{
		_firstRound = true;
	}
	public void OnLoadGame ()
	{
		_firstRound = true;
	}

	public override void NewRound ()
	{
		bool firstRound = _firstRound;
		_firstRound = false;

		base.NewRound ();
		// In the demo, once the round number read after base.NewRound passes 10, each human player
		// gets an event that loads the main menu. Round 11 is the first to trigger it, and every
		// later round adds another.
		if (GameConfiguration._gameVersion == GameVersion.Demo && _roundNumber > 10) {
			foreach (Transform child in _game.Players.transform) {
				HumanPlayer player = child.GetComponent<PlayerController> () as HumanPlayer;
				if (player == null)
					continue;
				player.AddEvent (EventWindow.Create ("Scenario End", "Turns allowed for demo version has expired. Hope you like our game.", false, delegate() {
					SceneManager.LoadScene ("mainMenu");
				}, true));
			}
		}
		_datePanel.SetRound (GetRound ()); 
		foreach(Transform child in _game.Players.transform) {
			child.GetComponent<PlayerController>().NewWorldRound(GetRound() );
		}

		WorldMapController playgroundController = _playground.GetComponent<WorldMapController>();
		playgroundController.NewRound ();
	}

	public override void NewTurn (PlayerController player)
	{
		base.NewTurn (player);
		player.NewWorldTurn ( );
				
		_turnPanel.SetPlayer (player);
		Refresh();
	
		bool human = player.IsHuman ();
		if (human) {

			// This runs only in singleplayer while _firstRound is still set: fog is updated, then
			// the camera moves to the player's last saved position and zooms in.
			if (GameConfiguration._gameType == GameType.Singleplayer && _firstRound) {
				UpdateVisibility ();

				_camera.SetPosition (player.GetLastCameraPos ());
				_camera.ZoomIn ();
			}
			// OnNewTurn is passed as the window's callback, so the human's turn setup waits on
			// that window.
			Modals.Open (NewTurnWindow.Create (this, delegate() {
                OnNewTurn();
            }));
		}
       
    }
    // Вызывается когда открывается окно о новом ходе
    public void OnNewTurn()
    {
        DayTimeController.SetDay();
        _resourcesPanel.Show();
        ShowUserInterface();
		// In local multiplayer, EndTurn hid the map's visibility after the previous human turn, so
		// this player's camera and fog are set here.
		if (GameConfiguration._gameType == GameType.LocalMultiplayer) {
			
			_camera.SetPosition( CurrentPlayer ().GetLastCameraPos () );
			 
			UpdateVisibility ();
			_camera.ZoomIn();
		}
		HumanPlayer human = CurrentPlayer().GetComponent<HumanPlayer>();
		human.BeginWorldTurn();

        // Restores the selection that EndTurn stored for this player with StoreSelectedArmy.
        SelectUnit(human.RestoreSelectedArmy ( ) );
	}

	// Нажали на кнопку окончания хода.
	public void OnEndTurn ()
	{
		if (!CurrentPlayer().IsHuman())
			return;

		EventHandler handler = delegate() {
			PreEndTurn ();
		};

		// If an army is still unused, a confirmation window gets the end-turn handler and a
		// callback that selects that army and moves the camera to it; otherwise the turn ends at
		// once.
		ArmyController army = CurrentPlayer().GetUnusedArmy();
		if ( army != null ) {

			Modals.Open (YesNoWindow.Create ("还有未操作的单位，你想结束这回合吗?", handler, delegate() {
				SelectUnit(army.gameObject, true);
			}, "任性结束"));

		} else {
			handler();
		}
	}

	void PreEndTurn ()
	{
		DayTimeController.SetNight ();
		if (GameConfiguration._gameType == GameType.LocalMultiplayer) {

			_camera.ZoomOut();
			_resourcesPanel.Hide();
		}
		HideUserInterface ();

		// Invoke finds EndTurn by name at run time, so renaming that method breaks this call
		// without a compile error.
		Invoke ("EndTurn", 1.0f);

	}

    // Вызывается из Invoke после PreEndTurn
    public override void EndTurn () {

		// Сохраняем состояние игры в виде файла
		WorldMapController playgroundController = _playground.GetComponent<WorldMapController>();

		if (CurrentPlayer().IsHuman()) {

			// Human turns autosave to a folder per game type, for example
			// <persistentDataPath>/Singleplayer/autosave.dat.
			string autoSaveFilename = Application.persistentDataPath + "/" + GameConfiguration._gameType.ToString() + "/autosave.dat";
			_game.SaveGame (autoSaveFilename);

            HumanPlayer human = CurrentPlayer() as HumanPlayer;
            human.StoreSelectedArmy(_selectedUnit ? _selectedUnit.gameObject : null);
			
			if (GameConfiguration._gameType == GameType.LocalMultiplayer) {
				HideVisibility();
			}
		}
		_currentPlayer.EndWorldTurn ();
        // Переход к следующему игроку
        base.EndTurn();
	}

	// Показывает интерфейс (поле, боковая панелька)
	public override void ShowUserInterface ()
	{
		base.ShowUserInterface ();
		_directions.Show ();
		// The panel is reactivated before Show because HideUserInterface deactivates the kingdom
		// panel's GameObject instead of hiding it.
		_kingdomPanel.gameObject.SetActive (true);
		_kingdomPanel.Show ();
	}

	// Скрывает интерфейс (поле, боковая панелька)
	public override void HideUserInterface ()
	{
		base.HideUserInterface ();
		_directions.Hide ();
		_townPanel.Hide ();
		_kingdomPanel.gameObject.SetActive (false);
	}

	// В зависимости от значения ун selection и от владельца юнита возвращает значение.
	bool IsArmyValid (MovingUnitController selection, PlayerController player)
	{
		// True only for a selection that carries an ArmyController owned by the given player, who
		// must be human unless debug mode is on; for example, an AI army counts only in debug
		// mode. The component is read from _selectedUnit, which is what the only caller passes.
		if (selection == null) {
			return false;
		}
		ArmyController selectedArmy = _selectedUnit.gameObject.GetComponent<ArmyController> ();
		if (selectedArmy == null) {
			return false;
		}
		PlayerController owner = selectedArmy.GetOwner ();
		if (owner == player) {
			if (owner.IsHuman() || _game._debugMode) {
				return true;
			}
		}

		return false;
	}

	// Проверка выбранной клетки на наличие кого-нибудь 
	protected override bool ClickOther (HexagonController hex)
	{
		// The base handler goes first. After that, a foreign army on the hex opens its property
		// window, and an own town, or any town in debug mode, is selected together with its
		// garrison.
		if (base.ClickOther (hex))
			return true;

		ArmyController targetArmy = Ability.GetOccupyingObject<ArmyController> (hex.gameObject);
		if (targetArmy != null && targetArmy.GetOwner() != CurrentPlayer()) {
			ArmyPropertyWindow window = ArmyPropertyWindow.Create(targetArmy);
			Modals.Open(window);
			return true;
		}

		GameObjectController gOC = hex.BasedBy;
		if (gOC == null)
			return false;

		TownController town = gOC.GetComponent<TownController> ();
		if (town != null) {
			if (town.GetOwner() == _currentPlayer || _game._debugMode) {
				SelectTown (town, true);
				return true;
			}
		}

		return false;
	}

	protected override void ClickSelectedUnit (HexagonController hex)
	{
		WorldHexagonController hexController = hex.GetComponent<WorldHexagonController>();
		GameObjectController gOC = hexController? hexController.BasedBy : null;
		TownController town = gOC? gOC.GetComponent<TownController>() : null;
		// Clicking the selected unit on a town hex while the town panel is open just closes the
		// panel.
		if (town != null && _townPanel.IsVisible()) {
			_townPanel.Hide ();
		} else {
			base.ClickSelectedUnit (hex);
		}
	}

	protected override void Click (HexagonController hex)
	{
		WorldHexagonController hexController = hex.GetComponent<WorldHexagonController>();
		// Hexes hidden from the current player ignore clicks unless debug mode is on.
		if (!hexController.IsVisible (CurrentPlayer()) && !_game._debugMode)
			return;

		GameObjectController gOC = hex.BasedBy;
		ArmyController army = hex.OccupiedBy ? hex.OccupiedBy as ArmyController : null;

		if (gOC != null) {
			TownController town = gOC.GetComponent<TownController> ();

			if (town != null && town.GetOwner() == CurrentPlayer()) {
				if (_selectedUnit == null && _townPanel.IsVisible ()) {
					SelectTown (null, false);
					return;
				} else if (_selectedUnit) {
					ArmyController selectedArmy = _selectedUnit.GetComponent<ArmyController>();
					// A selected army with no moves left that is not this town's garrison is
					// dropped, and the town opens with its garrison instead.
					if (selectedArmy.Moves < 1 && selectedArmy != town.GetArmy()) {
						SelectUnit (null);
						SelectTown (town, true);
						return;
					}
				}
			}

			VisitablePlaceController visitablePlace = gOC.GetComponent<VisitablePlaceController> ();
			// A place is visited only when the army on its hex is the selected one; anything else
			// falls through to base.Click.
			if (visitablePlace != null && army && army == SelectedUnit()) {
				visitablePlace.OnVisit (SelectedUnit());
				return;
			}
		}

		base.Click (hex);
	}

	public void WantToBattle (ArmyController attackers, ArmyController defenders, HexagonController retreatHex)
	{
		PlayerController defPlayer = defenders.GetOwner ();
		PlayerController attPlayer = attackers.GetOwner ();

		// Both armies are told that the battle starts. If a human is on either side, a
		// BattleWindow opens, and a human defender facing an AI attacker first sees the defenders
		// in the army panel. Two AI sides are resolved at once.
		attackers.OnBattleStart ();
		defenders.OnBattleStart ();

		if (defPlayer.IsHuman () || attPlayer.IsHuman ()) {
			if (defPlayer.IsHuman () && !attPlayer.IsHuman ()) {
				_armyPanel.SetArmy (defenders);
				_armyPanel.Show ();
			}

			BattleWindow window = BattleWindow.Create (_game, attackers, defenders, retreatHex);
			Modals.Open (window);
		} else {
			AutoResolveBattle(attackers, defenders);
			_game.OnBattleEnd (attackers, defenders);
			Refresh ();
		}
	}

	protected override void ClickLong (GameObjectController gOC)
	{
		// Hexes hidden from the current player ignore long presses too, as in Click.
		if (!gOC.Hex.GetComponent<WorldHexagonController>().IsVisible (CurrentPlayer()) && !_game._debugMode)
			return;
		// The town's garrison becomes the target when the town is foreign, or when it is the
		// player's own and an army is already selected. An own town with no selected army, or with
		// no garrison, opens the town instead.
		ArmyController selectedArmy = _selectedUnit ? _selectedUnit.GetComponent<ArmyController> () : null;
		ArmyController army = null; 
		TownController town = gOC.GetComponent<TownController> ();
		if (town != null) {
			ArmyController garrisonArmy = town.GetArmy ();
			if (town.GetOwner () == CurrentPlayer () || _game._debugMode) {
				if (selectedArmy != null && garrisonArmy != null) {
					army = garrisonArmy;
				} else {
					SelectTown (town, true);
				}
			} else {
				army = garrisonArmy;
			}
		}

		// Если в gOC не нашли эффективного юнита, то ищем юнита на поле. (и if)
		if (army == null)
			army = gOC.GetComponent<ArmyController> ();
		// Own armies are selected; any other army only opens its property window.
		if (army != null) {
			if (army.GetOwner () == CurrentPlayer ()) {
				SelectUnit(army.gameObject);
			} else {
				ArmyPropertyWindow window = ArmyPropertyWindow.Create (army);
				Modals.Open (window);
			}
			return;
		}

		base.ClickLong (gOC);
	}


	public override void SelectUnit (GameObject selection, bool moveCamera = false)
	{
		// Если на клетке пусто, то  так же снимается выделение с предыдущего юнита
		if (_selectedUnit) {
			ArmyController selectedArmy = _selectedUnit.GetComponent<ArmyController>();
			selectedArmy.ActivateAll ();
		}
		base.SelectUnit (selection, moveCamera);

		// The panel is shown for any valid army but is filled only on a human turn.
		bool armyValid = IsArmyValid (_selectedUnit, CurrentPlayer ());
		if (armyValid) {
			_armyPanel.Show ();
		} else {
			_armyPanel.Hide ();
		}

		if (armyValid && CurrentPlayer ().IsHuman ()) {
			ArmyController selectedArmy = _selectedUnit.gameObject.GetComponent<ArmyController> ();
			_armyPanel.SetArmy (selectedArmy);
		}

		_armySelectionCursor.SetActive(armyValid);
		// Parenting the cursor and zeroing its local position puts it on the army's origin, so it
		// moves with the army.
		_armySelectionCursor.transform.SetParent(armyValid? _selectedUnit.transform : _playground.transform);
		_armySelectionCursor.transform.localPosition = Vector3.zero;

		if (moveCamera) {
			MoveCamera (_selectedUnit);
		}
	}

	public void SelectTown (TownController town, bool selectGarrisonArmy)
	{
		// The garrison becomes the selection, or the selection is cleared when the town has no
		// garrison.
		if (town != null && selectGarrisonArmy) {
			ArmyController army = town.GetArmy ();
			SelectUnit (army != null ? army.gameObject : null);
		}

		if (town == null) {
			_townPanel.Hide ();
			return;

		}

		_townPanel.SetTown (town);
		_townPanel.Show ();
		// The town panel replaces the kingdom panel, and the camera follows the town only on human
		// turns.
		_kingdomPanel.Hide ();
        
        if (CurrentPlayer ().IsHuman ()) {
			_camera.Move (town.transform.position);
		}
	}

    // Автоматическое разрешение битвы
    // Взять 1ед из 2й группы, узнать кто кого бьет и отнимает ли он здоровье и сколько. 
    private static UnitStats FindTarget(ArmyController army)
    {
        // Picks the living unit with the fewest lives, and ties keep the earlier slot; for
        // example, lives 5, 3, 3 pick slot 1. Returns null if no unit is alive.
        UnitStats target = null;
        for (int i = 0; i < ArmyController.MaxUnitCount; ++i)
        {
            UnitStats unit = army.GetUnit(i);
            if (unit == null || unit.IsDead())
                continue;
            if (target == null || target.GetLives() > unit.GetLives())
                target = unit;
        }
        return target;
    }

    private static string GetUnits(ArmyController army)
    {
        string names = string.Empty;
        for (int i = 0; i < ArmyController.MaxUnitCount; ++i)
        {
            UnitStats unit = army.GetUnit(i);
            if (unit == null)
                continue;
            names += unit.Name;
        }
        return names;
    }

    private static int GetGateHitpoints(TownController town)
    {
        // Returns zero when there is no town or no gate stats exist for its grade, which means the
        // battle has no gate phase.
        if (town != null)
        {
            string grade = town.GetFortificationType();
            UnitStats fortification = ConfigStatsProvider.GetFortification(grade, "Gate");
            if (fortification != null)
                return fortification.GetMaxLives();
        }
        return 0;
    }

    public static void AutoResolveBattle(ArmyController grpAttacker, ArmyController grpDefender)
	{
        //1. Calculate chanses for victory
        float chanceForVictory = ArmyController.VictoryChance(grpAttacker, grpDefender);

        //2. Cycle (fight)
        ArmyController A = grpDefender;
        // A starts as the defender, so the defender acts first, and the sides swap after each half
        // until one army is dead. The gate hit point pool lasts for the whole battle.
        ArmyController B = grpAttacker;
        int gateHp = GetGateHitpoints(grpDefender.GetTown());
        // Halves 0 and 1 are each side's first half, so melee units join from half 2 onward.
        int numOfHit = 0;
        while (!grpDefender.IsDead() && !grpAttacker.IsDead())
        {
            //2-0. Наносим заклинанием урон
            PlayerController aPlayer = A.GetOwner();            
            UnitStats target = FindTarget(B);
            DamageSpellAbility spell = null;
            // ResetCastedThisTurn runs each half. Then the last affordable damage spell in the
            // list is cast at the weakest enemy for NumOfHits times its damage; for example, 3
            // hits of 4 deal 12.
            aPlayer.ResetCastedThisTurn();
            foreach (MagicAbility spellA in aPlayer.GetSpells())
            {
                DamageSpellAbility tempSpell = spellA as DamageSpellAbility;
                if (tempSpell == null || !aPlayer.CanCastSpell(tempSpell.ManaCost))
                    continue;
                spell = tempSpell;
            }
            if (spell != null && target != null)
            {
                aPlayer.CastSpell(spell.ManaCost);
                int damage = spell.CalcDamage(aPlayer, target);
                target.Damage(spell.NumOfHits() * damage);
            }
            //2-0. Наносим атаку
            int numOfArchersTakingPart = 0;
            for ( int i = 0; i < ArmyController.MaxUnitCount; ++ i)
            {
                UnitStats unitA = A.GetUnit(i);
                if (unitA == null || unitA.IsDead())
                    continue;                
                AttackAbility atn = unitA.MainAttackAbility;
                if (atn == null || !atn.IsRanged() && numOfHit < 2)
                    continue;
                float coef = 1.0f;
                // While the gate stands, each attacking unit hits the gate for its attack minus 5,
                // at least 1, instead of hitting units; for example, attack 12 removes 7 and
                // attack 3 removes 1.
                if (gateHp > 0 && A == grpAttacker)
                {
                    // Атакуем стейк
                    int damageToStakes = Mathf.Max(atn.GetAttack(unitA, null, false) - 5, 1);
                    gateHp -= damageToStakes;
                }
                else 
                {
                    // While the gate stands, only the defender's ranged units fire at the
                    // attackers.
                    if (gateHp > 0 && A == grpDefender)
                    { 
                            // Защитник стреляет по стейку
                        if (!atn.IsRanged())
                            continue;
                        // The count is checked before it grows, so the first three defending
                        // archers in a half deal full damage and the fourth onward deal half.
                        if (numOfArchersTakingPart > 2)
                            coef = 0.5f;
                        ++numOfArchersTakingPart;
                    }
                    // Атакуем юнитов
                    UnitStats target2 = FindTarget(B);
                    if (target2 == null)
                        continue;
                    // Damage is truncated, so 0.5 × 7 gives 3; each unit picks the weakest target
                    // anew.
                    int damage = (atn != null)? (int)(coef * atn.GetAttackDamage(unitA, target2, null)) : 0;
                    target2.Damage(damage);
                }
            }
            UnityHelper.Swap(ref A, ref B);
            ++numOfHit;
        }
    }


    public override void OnRotation (float value)
	{
		// Rotation and zoom are ignored while a blocking modal is open.
		if (!Modals.IsThereBlockingModal ()) {
			base.OnRotation (value);
		}
	}

	public override void OnZoom (float value)
	{
		if (!Modals.IsThereBlockingModal ()) {
			base.OnZoom (value);
		}
	}

	public override void OnGUI ()
	{
		base.OnGUI ();
	}

	public override void OnChangeResolution (Vector2 resolution)
	{
		base.OnChangeResolution (resolution);

		// The game menu and town panel stretch to the new resolution, and the army panel resizes
		// itself.
		_gameMenu.GetComponent<RectTransform> ().sizeDelta = resolution;
		_townPanel.GetComponent<RectTransform> ().sizeDelta = resolution;
		_armyPanel.OnChangeResolution (resolution);
	}
}
