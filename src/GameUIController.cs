using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the world and battle screens: rounds and turns of the players, the selected unit with
/// the ability it uses, the running action, and clicks on the field.
/// A click on a hex goes to the selected ability: SelectTarget's Ok, Success or CanSelect make the
/// hex the target and a second click on it does the action; Performed does it at once; DidIt and
/// Null end the click with nothing more to do; CanDeselect drops the unit (after an action, only
/// if the action did not select another); Failed and Nothing leave the click to what stands there.
/// </summary>
public class GameUIController : MonoBehaviour, IResolutionHandler
{
	public delegate void EventHandler ();
	public delegate void ActionHandler (ActionState state);

	/// <summary>
	/// A press held this long, in seconds, is a long press.
	/// </summary>
	const float LongPressTime = 0.5f;

	public GameController _game;
	public MapController _playground;
	public CameraController _camera;
	public PathController _pathController = new PathController ();

	protected PlayerController _currentPlayer;
	protected int _roundNumber;
	protected MovingUnitController _selectedUnit;

	Ability _ability;
	HexagonController _abilityTarget;
	IAction _action;
	ActionHandler _actionHandler;
	bool _userInterfaceVisible = true;
	float _pressTime;

	public PlayerController CurrentPlayer ()
	{
		return _currentPlayer;
	}

	public int GetRound ()
	{
		return _roundNumber;
	}

	public virtual void Activate ()
	{
		gameObject.SetActive (true);
	}

	public virtual void Deactivate ()
	{
		gameObject.SetActive (false);
	}

	public virtual void NewRound ()
	{
		++_roundNumber;
	}

	public virtual void NewTurn (PlayerController player)
	{
		_currentPlayer = player;
		SelectUnit (null);
	}

	/// <summary>
	/// Passes the turn to the next player still in the game; independents take no turns. Passing
	/// the last player starts a new round.
	/// </summary>
	public virtual void EndTurn ()
	{
		List<PlayerController> players = _game.GetPlayers ();
		int index = players.IndexOf (_currentPlayer);
		for (int step = 1; step <= players.Count; ++step) {
			if (index + step == players.Count) {
				NewRound ();
			}
			PlayerController player = players [(index + step) % players.Count];
			if (player.IsInGame ()) {
				NewTurn (player);
				return;
			}
		}
	}

	// Interface -----------------------------------------------------------------------

	/// <summary>
	/// The field's highlights and clicks follow the interface.
	/// </summary>
	public virtual void ShowUserInterface ()
	{
		_userInterfaceVisible = true;
	}

	public virtual void HideUserInterface ()
	{
		_userInterfaceVisible = false;
	}

	public virtual void OnRotation (float value)
	{
		_camera.Rotate (value);
	}

	public virtual void OnZoom (float value)
	{
		_camera.Zoom (value);
	}

	public virtual void OnChangeResolution (Vector2 resolution)
	{
		GetComponent<RectTransform> ().sizeDelta = resolution;
	}

	public virtual void OnGUI ()
	{
	}

	public void MoveCamera (MovingUnitController unit)
	{
		if (unit) {
			_camera.Move (unit.transform.position);
		}
	}

	public void HighlightNothing ()
	{
		_playground.HighlightHexes (null, 0);
		_playground.HighlightRange (null, 0);
		_pathController.HidePath ();
	}

	// Selection -----------------------------------------------------------------------

	public MovingUnitController SelectedUnit ()
	{
		return _selectedUnit;
	}

	/// <summary>
	/// The unit's main ability becomes the one in use. Moving the camera is left to the screens.
	/// </summary>
	public virtual void SelectUnit (GameObject selection, bool moveCamera = false)
	{
		_selectedUnit = selection ? selection.GetComponent<MovingUnitController> () : null;
		_ability = _selectedUnit ? _selectedUnit.MainAttackAbility : null;
		_abilityTarget = null;
	}

	/// <summary>
	/// Uses another ability, of the given unit or, with none, of the player (a spell).
	/// </summary>
	public void OnSelectAbility (Ability ability, GameObject unit)
	{
		if (unit != null && (!_selectedUnit || _selectedUnit.gameObject != unit)) {
			SelectUnit (unit);
		}
		_ability = ability;
		_abilityTarget = null;
	}

	public HexagonController GetAbilityTarget ()
	{
		return _abilityTarget;
	}

	public void SelectAbilityTarget (HexagonController hex)
	{
		_abilityTarget = hex;
	}

	// Actions -------------------------------------------------------------------------

	/// <summary>
	/// One action runs at a time; a new one stops the one running. The handler gets the action's
	/// final state once it has finished.
	/// </summary>
	public void SetAction (IAction action, ActionHandler onFinished = null)
	{
		if (_action != null && _action != action) {
			_action.StopAction ();
		}
		_action = action;
		_actionHandler = onFinished;
		action.StartAction ();
	}

	/// <summary>
	/// Stops the running action without calling its handler.
	/// </summary>
	public void StopAction ()
	{
		IAction action = _action;
		_action = null;
		_actionHandler = null;
		if (action != null) {
			action.StopAction ();
		}
	}

	public bool IsActionInProgress ()
	{
		return _action != null;
	}

	void UpdateAction ()
	{
		IAction action = _action;
		if (action == null) {
			return;
		}
		action.UpdateAction ();
		// The update may have stopped or replaced the action.
		if (action != _action || !action.IsFinished ()) {
			return;
		}
		ActionHandler handler = _actionHandler;
		ActionState state = action.GetState ();
		_action = null;
		_actionHandler = null;
		action.StopAction ();
		if (handler != null) {
			handler (state);
		}
	}

	// Input ---------------------------------------------------------------------------

	public virtual void Update ()
	{
		if (_currentPlayer == null) {
			return;
		}
		UpdateAction ();

		if (Input.GetMouseButtonDown (0)) {
			_pressTime = Time.time;
		}
		if (Input.GetMouseButtonUp (0)) {
			OnPointerUp ();
		}

		if (_userInterfaceVisible && _ability != null) {
			_ability.Highlight (this);
		} else {
			HighlightNothing ();
		}
	}

	/// <summary>
	/// Only the player whose turn it is (anyone in debug mode) clicks, and not while a window
	/// blocks or an action runs.
	/// </summary>
	void OnPointerUp ()
	{
		if (!_userInterfaceVisible || Modals.IsThereBlockingModal () || IsActionInProgress ()
		    || (!_currentPlayer.IsHuman () && !_game._debugMode)) {
			return;
		}
		HexagonController hex = _playground.GetHex (MapController.GetWorldPosition (_camera._mainCamera, Input.mousePosition));
		if (hex == null) {
			return;
		}
		GameObjectController gOC = hex.OccupiedBy ? hex.OccupiedBy : hex.BasedBy;
		if (gOC && Time.time - _pressTime >= LongPressTime) {
			ClickLong (gOC);
		} else {
			Click (hex);
		}
	}

	protected virtual void Click (HexagonController hex)
	{
		if (_selectedUnit && _selectedUnit.Hex == hex && _ability == _selectedUnit.MainAttackAbility) {
			ClickSelectedUnit (hex);
			return;
		}
		if (_ability != null && UseAbility (hex)) {
			return;
		}
		if (ClickOther (hex)) {
			return;
		}
		MovingUnitController unit = hex.OccupiedBy as MovingUnitController;
		if (!_selectedUnit && unit && unit.GetOwner () == _currentPlayer) {
			SelectUnit (unit.gameObject);
		}
	}

	/// <summary>
	/// True when the ability took the click.
	/// </summary>
	bool UseAbility (HexagonController hex)
	{
		AbilityReturn result = hex == _abilityTarget ? AbilityReturn.Performed : _ability.SelectTarget (hex.gameObject, this);
		_abilityTarget = null;
		switch (result) {
		case AbilityReturn.Ok:
		case AbilityReturn.Success:
		case AbilityReturn.CanSelect:
			_abilityTarget = hex;
			return true;
		case AbilityReturn.Performed:
			MovingUnitController unit = _selectedUnit;
			if (_ability.DoAction (hex.gameObject, this) == AbilityReturn.CanDeselect && _selectedUnit == unit) {
				SelectUnit (null);
			}
			return true;
		case AbilityReturn.DidIt:
		case AbilityReturn.Null:
			return true;
		case AbilityReturn.CanDeselect:
			SelectUnit (null);
			return false;
		default:
			return false;
		}
	}

	protected virtual void ClickSelectedUnit (HexagonController hex)
	{
		SelectUnit (null);
	}

	/// <summary>
	/// What stands on the hex may take the click; true when it did.
	/// </summary>
	protected virtual bool ClickOther (HexagonController hex)
	{
		return false;
	}

	/// <summary>
	/// A long press on a place tells about it.
	/// </summary>
	protected virtual void ClickLong (GameObjectController gOC)
	{
		PlaceInfo info = gOC.GetComponent<PlaceInfo> ();
		if (info != null) {
			Modals.Open (PlaceWindow.Create (info));
		}
	}
}
