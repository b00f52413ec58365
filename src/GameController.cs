using System.Collections.Generic;
using System.Text;
using System.Xml;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The arena's root. Sets the game up from GameConfiguration._mapNode, a new scenario or a saved
/// game in the same form (a saved game carries its round), hands battles to the battle screen and
/// settles them, saves, and ends the game when one player is left.
/// </summary>
public class GameController : MonoBehaviour
{
	public WorldUIController _worldUI;
	public BattleUIController _battleUI;
	public bool _debugMode;

	/// <summary>
	/// The screen in use: the world's, or the battle's while a battle runs.
	/// </summary>
	public GameUIController _ui;

	WorldState _worldState;
	bool _gameOver;

	/// <summary>
	/// The child holding one object per player, in turn order.
	/// </summary>
	public GameObject Players {
		get { return transform.Find ("Players").gameObject; }
	}

	WorldMapController GetWorldMap ()
	{
		return _worldUI._playground.GetComponent<WorldMapController> ();
	}

	void Start ()
	{
		_ui = _worldUI;
		XmlNode root = GameConfiguration._mapNode;
		WorldMapController map = GetWorldMap ();
		map.Deserialize (root.SelectSingleNode ("map"));
		foreach (XmlNode node in root.SelectSingleNode ("players").ChildNodes) {
			LoadPlayer (node, map);
		}

		// The first round is not started through NewRound, which would pay income and end it.
		_worldUI.Activate ();
		if (XmlHelper.HasAttr (root, "round")) {
			_worldUI.OnLoadGame ();
			_worldUI.SetRound (XmlHelper.GetAttrInt (root, "round"));
			_worldUI.NewTurn (Players.transform.GetChild (XmlHelper.GetAttrInt (root, "currentPlayer")).GetComponent<PlayerController> ());
			return;
		}
		_worldUI.OnNewGame ();
		_worldUI.SetRound (1);
		_worldUI.NewTurn (GetPlayers ().Find (player => player.IsInGame ()));
	}

	/// <summary>
	/// The players in sibling order of the Players object.
	/// </summary>
	public List<PlayerController> GetPlayers ()
	{
		List<PlayerController> players = new List<PlayerController> ();
		foreach (Transform child in Players.transform) {
			players.Add (child.GetComponent<PlayerController> ());
		}
		return players;
	}

	/// <summary>
	/// A player object named as in the XML, then its towns and armies, then a new game's start bonus.
	/// </summary>
	void LoadPlayer (XmlNode node, WorldMapController map)
	{
		GameObject go = UnityHelper.CreateObject (Players.transform, XmlHelper.GetAttr (node, "name"));
		PlayerController player = XmlHelper.GetAttr (node, "playerType") == "Human"
			? (PlayerController)go.AddComponent<HumanPlayer> ()
			: go.AddComponent<IndependentsController> ();
		player.Deserialize (node, map);

		foreach (XmlNode child in node.ChildNodes) {
			string name = XmlHelper.GetAttr (child, "name");
			if (child.Name == "town") {
				TownController town = UnityHelper.CreatePrefab ("worldMap/towns/" + name, null, name).GetComponent<TownController> ();
				town.Deserialize (child, map);
				town.SetOwner (player);
			} else if (child.Name == "army") {
				ArmyController army = UnityHelper.CreatePrefab ("worldMap/armies/" + name, null, name).GetComponent<ArmyController> ();
				army.Deserialize (child, map);
				army.SetOwner (player);
			} else if (child.Name == "startBonus") {
				ApplyStartBonus (player, child.FirstChild);
			}
		}
	}

	/// <summary>
	/// Gold, a spell, or an artifact for the hero; an unresolved random bonus gives nothing.
	/// </summary>
	void ApplyStartBonus (PlayerController player, XmlNode bonus)
	{
		if (bonus.Name == "gold") {
			player.AddGold (XmlHelper.GetInt (bonus));
		} else if (bonus.Name == "spell") {
			player.AddSpell (ConfigStatsProvider.GetSpell (bonus.InnerText));
		} else if (bonus.Name == "artifact") {
			Artifact artifact = ConfigStatsProvider.GetArtifact (bonus.InnerText);
			ArmyController army = player.GetHeroArmy ();
			if (artifact != null && army != null) {
				((HeroStats)army.GetHero ()).AddArtifact (artifact);
			}
		}
	}

	public PlayerController GetIndependents ()
	{
		return GetPlayers ().Find (player => player.IsIndependents ());
	}

	/// <summary>
	/// A human side fights on the battle map, the world waiting as it was left; two computer sides
	/// settle it at once.
	/// </summary>
	public void StartBattle (ArmyController attackers, ArmyController defenders)
	{
		attackers.OnBattleStart ();
		defenders.OnBattleStart ();
		if (!attackers.GetOwner ().IsHuman () && !defenders.GetOwner ().IsHuman ()) {
			WorldUIController.AutoResolveBattle (attackers, defenders);
			OnBattleEnd (attackers, defenders);
			return;
		}

		_worldState = _worldUI.StoreState ();
		_worldUI.Deactivate ();
		GetWorldMap ().gameObject.SetActive (false);
		_battleUI._playground.gameObject.SetActive (true);
		_ui = _battleUI;
		_battleUI.StartBattle (attackers, defenders);
	}

	/// <summary>
	/// Brings the world back after a battle on the battle map, then the side left standing takes the
	/// loser's reward (gold, an artifact for its hero) and experience, dead stacks leave both
	/// armies, and an attacker that won at a town takes it. A ruins garrison that held leaves too.
	/// </summary>
	public void OnBattleEnd (ArmyController attackers, ArmyController defenders)
	{
		if (_ui == _battleUI) {
			_battleUI._playground.gameObject.SetActive (false);
			GetWorldMap ().gameObject.SetActive (true);
			_ui = _worldUI;
			_worldUI.Activate ();
			_worldUI.RestoreState (_worldState);
		}

		ArmyController winner = attackers.IsDead () ? (defenders.IsDead () ? null : defenders) : (defenders.IsDead () ? attackers : null);
		TownController town = defenders.GetTown ();
		if (winner != null) {
			ArmyController loser = winner == attackers ? defenders : attackers;
			Reward reward = loser.GetReward ();
			bool hasHero = winner.GetUnitsCount (unit => unit._desc.GetUnitType () == UnitStats.Type.HERO && !unit._desc.IsDead ()) > 0;
			int experience = hasHero ? loser.GetExperienceForAllUnits () : 0;
			winner.AddReward (reward);
			if (winner.GetOwner ().IsHuman ()) {
				Modals.Open (RewardModal.Create (reward, experience));
			}
			if (hasHero) {
				winner.AddExperience (experience);
			}
		}

		attackers.RemoveDeadUnits ();
		defenders.RemoveDeadUnits ();
		if (winner == attackers && town != null) {
			town.SetOwner (attackers.GetOwner ());
		}
		if (defenders is GarrisonArmy && !defenders.IsDead ()) {
			defenders.Destroy ();
		}
		_worldUI.Refresh ();
	}

	/// <summary>
	/// Shows the victory when a single player is left besides the independents.
	/// </summary>
	public void CheckVictory ()
	{
		List<PlayerController> left = GetPlayers ().FindAll (player => player.IsInGame ());
		if (_gameOver || left.Count != 1) {
			return;
		}
		_gameOver = true;
		Modals.Open (VictoryWindow.Create (left [0], delegate () {
			SceneManager.LoadScene ("mainMenu");
		}));
	}

	/// <summary>
	/// Writes the game as a scenario with its round and current player, so it loads as one.
	/// </summary>
	public void SaveGame (string path)
	{
		UnityHelper.PrepareFolder (System.IO.Path.GetDirectoryName (path));
		XmlWriterSettings settings = new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding (false) };
		using (XmlWriter writer = XmlWriter.Create (path, settings)) {
			writer.WriteStartElement ("scenario");
			writer.WriteAttributeString ("round", _worldUI.GetRound ().ToString ());
			writer.WriteAttributeString ("currentPlayer", _worldUI.CurrentPlayer ().GetIndex ().ToString ());
			writer.WriteStartElement ("players");
			foreach (PlayerController player in GetPlayers ()) {
				writer.WriteStartElement ("player");
				player.Serialize (writer);
				foreach (ArmyController army in player.GetArmies ()) {
					army.Serialize (writer);
				}
				foreach (TownController town in player.GetTowns ()) {
					town.Serialize (writer);
				}
				writer.WriteEndElement ();
			}
			writer.WriteEndElement ();
			GetWorldMap ().Serialize (writer);
			writer.WriteEndElement ();
		}
	}
}
