using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tactical battle screen controller: builds the battle between two armies, alternates the two
/// sides' turns and rounds, lets the computer side think, and ends the battle when one side has
/// no living unit that counts.
/// </summary>
public class BattleUIController : GameUIController
{
	/// <summary>
	/// Expected attacks and damage of the selected unit on the unit under the pointer.
	/// </summary>
	public class AttackPreview : MonoBehaviour
	{
		public void Show (BattleUnitController target, int numAttacks, int damage, string attackType)
		{
			GetComponent<Text> ().text = target.GetUnitStats ().Title + ": " + numAttacks + " x " + damage + " (" + attackType + ")";
			gameObject.SetActive (true);
		}

		public void Hide ()
		{
			gameObject.SetActive (false);
		}
	}

	public AttackPreview _attackPreview;

	UnitPanelController _unitPanel;

	BattleResourcesPanel _resourcesPanel;

	SpellBookController _spellBook;

	/// <summary>
	/// The attackers' owner first, then the defenders'; they play in this order.
	/// </summary>
	List<PlayerController> _combatants = new List<PlayerController>();

	ArmyController _attackers;

	ArmyController _defenders;

	void Awake ()
	{
		_unitPanel = transform.Find ("unitPanel").GetComponent<UnitPanelController> ();
		_resourcesPanel = transform.Find ("resourcesPanel").GetComponent<BattleResourcesPanel> ();
		_spellBook = transform.Find ("spellBook").GetComponent<SpellBookController> ();
		_attackPreview = transform.Find ("attackPreview").GetComponent<AttackPreview> ();
	}

	/// <summary>
	/// Called with the battle UI as the game's UI: builds the map and the units, and the attackers'
	/// turn of round 1 begins.
	/// </summary>
	public void StartBattle (ArmyController attackers, ArmyController defenders)
	{
		_attackers = attackers;
		_defenders = defenders;
		_combatants = new List<PlayerController> { attackers.GetOwner (), defenders.GetOwner () };

		Activate ();
		_playground.GetComponent<BattleMapController> ().CreateBattle (attackers, defenders);
		_camera.SetPosition (_playground.GetHex (BattleMapController.Width / 2, BattleMapController.Height / 2).transform.position);

		foreach (PlayerController player in _combatants) {
			foreach (BattleUnitController unit in GetUnits (player)) {
				unit.OnBattleStart ();
			}
		}
		_roundNumber = 1;
		NewTurn (_combatants [0]);
	}

	/// <summary>
	/// A copy, since passives may add or remove units while it is walked.
	/// </summary>
	static List<BattleUnitController> GetUnits (PlayerController player)
	{
		List<BattleUnitController> units = new List<BattleUnitController> ();
		foreach (Transform child in player._battleUnits) {
			BattleUnitController unit = child.GetComponent<BattleUnitController> ();
			if (unit != null) {
				units.Add (unit);
			}
		}
		return units;
	}

	static bool HasLivingUnits (PlayerController player)
	{
		foreach (Transform child in player._battleUnits) {
			BattleUnitController unit = child.GetComponent<BattleUnitController> ();
			if (unit != null && !unit.IsDead () && !unit.ExcludeFromWinCheck ()) {
				return true;
			}
		}
		return false;
	}

	public override void Update ()
	{
		base.Update ();

		if (_combatants.Count == 0 || IsActionInProgress ()) {
			return;
		}

		if (!HasLivingUnits (_combatants [0]) || !HasLivingUnits (_combatants [1])) {
			EndBattle ();
			return;
		}

		// BattleThink returns true once the computer side has finished its turn.
		if (!CurrentPlayer ().IsHuman () && !Modals.IsThereBlockingModal () && CurrentPlayer ().BattleThink (this, _combatants)) {
			EndTurn ();
		}
	}

	/// <summary>
	/// Battle passives leave the armies' stats before the battle units go; the game then settles
	/// the battle and brings the world back.
	/// </summary>
	void EndBattle ()
	{
		SelectUnit (null);
		foreach (PlayerController player in _combatants) {
			foreach (BattleUnitController unit in GetUnits (player)) {
				unit.RemoveBattlePassives ();
			}
			UnityHelper.DestroyChildren (player._battleUnits);
			UnityHelper.DestroyChildren (player._fortification);
		}
		_playground.GetComponent<BattleMapController> ().Clear ();
		_combatants.Clear ();
		Deactivate ();
		_game.OnBattleEnd (_attackers, _defenders);
	}

	public bool CanCast (PlayerController player)
	{
		return player == CurrentPlayer () && !player.CastedThisTurn () && !IsActionInProgress ();
	}

	/// <summary>
	/// The other side, as seen from the side whose turn it is.
	/// </summary>
	public PlayerController NextPlayer ()
	{
		return _combatants [(_combatants.IndexOf (CurrentPlayer ()) + 1) % _combatants.Count];
	}

	// The unit panel's cancel button: drops the unit's path and the selection.
	public void Cancel ()
	{
		if (_selectedUnit) {
			_selectedUnit.Cancel ();
		}
		SelectUnit (null);
	}

	public void ShowUnitExtendedInfo (UnitStats stats)
	{
		Modals.Open (UnitStatsWindow.Create (stats));
	}

	// The end turn button.
	public void OnEndTurn ()
	{
		if (CurrentPlayer ().IsHuman () && !IsActionInProgress ()) {
			EndTurn ();
		}
	}

	/// <summary>
	/// The side's units refill their points and tick their end-of-turn passives; after the last
	/// side a new round begins. The world's turn order is not used.
	/// </summary>
	public override void EndTurn ()
	{
		SelectUnit (null);
		foreach (BattleUnitController unit in GetUnits (CurrentPlayer ())) {
			unit.EndTurn ();
		}

		PlayerController next = NextPlayer ();
		if (next == _combatants [0]) {
			NewRound ();
		}
		NewTurn (next);
	}

	/// <summary>
	/// Dead units tick too, so those that rise again can count down.
	/// </summary>
	public override void NewRound ()
	{
		base.NewRound ();
		foreach (PlayerController player in _combatants) {
			foreach (BattleUnitController unit in GetUnits (player)) {
				unit.OnNewRound ();
			}
		}
	}

	public override void NewTurn (PlayerController player)
	{
		base.NewTurn (player);
		player.NewBattleTurn ();
		foreach (BattleUnitController unit in GetUnits (player)) {
			unit.OnNewTurn ();
		}

		if (player.IsHuman ()) {
			ShowUserInterface ();
		} else {
			HideUserInterface ();
		}
	}

	public override void ShowUserInterface ()
	{
		base.ShowUserInterface ();
		_resourcesPanel.Show ();
	}

	public override void HideUserInterface ()
	{
		base.HideUserInterface ();
		_resourcesPanel.Hide ();
		_unitPanel.Hide ();
		_spellBook.Hide ();
	}

	// A long press on a battle unit shows its hint.
	protected override void ClickLong (GameObjectController gOC)
	{
		BattleUnitController unit = gOC.GetComponent<BattleUnitController> ();
		if (unit != null) {
			Modals.Open (UnitHintModal.Create (unit));
		} else {
			base.ClickLong (gOC);
		}
	}

	/// <summary>
	/// The unit panel shows any selected battle unit to a human side; its own units also get the
	/// cancel button there.
	/// </summary>
	public override void SelectUnit (GameObject selection, bool moveCamera = false)
	{
		base.SelectUnit (selection, moveCamera);
		_attackPreview.Hide ();

		BattleUnitController unit = _selectedUnit as BattleUnitController;
		if (unit != null && CurrentPlayer ().IsHuman ()) {
			_unitPanel.SetUnit (unit, this);
			_unitPanel.Show ();
		} else {
			_unitPanel.Hide ();
		}
	}
}
