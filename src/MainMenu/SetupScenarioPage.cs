/*
 * Sets up the players for a chosen scenario and starts it. Open expects ScenarioContent, parses
 * its map XML and fills the players table. OnStartGame writes the players' choices into that XML,
 * adapts the map, records the game type and opens the loading window.
 */
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

namespace MainMenu
{
    public class SetupScenarioPage : PageController
    {
        public PlayersTable _playersTable;
        public Text _rightText;
        public Button _nextButton;
        private XmlNode _scenarioRootNode;
        private GameType _gameType;

        public override void Open(PageContent content)
        {
            base.Open(content);
            ScenarioContent sc = content as ScenarioContent;
            _rightText.text = sc._name + ", " + sc._size;
            XmlDocument doc = new XmlDocument();
            // A fresh document is made on each Open, so edits made by Adapt never carry over to
            // the next setup.
            doc.LoadXml(sc._file);
            _scenarioRootNode = doc.DocumentElement;
            _gameType = sc._type;
            _playersTable.LoadItems(_scenarioRootNode, _gameType);
        }

        public override void Close()
        {
            _playersTable.Clear();
            base.Close();
        }

        public void OnStartGame()
        {
            // Adapt reads the table's items, so it must run before Close clears them.
            _playersTable.Adapt(_scenarioRootNode.SelectSingleNode("players"));
            WorldMapAdapter.Adapt(_scenarioRootNode);
            GameConfiguration._gameType = _gameType;
            MenuController.LoadScene(_scenarioRootNode);
            Close();
        }

        void Update()
        {
            // Single player can always start; multiplayer needs two or more humans.
            if (_gameType == GameType.Singleplayer)
            {
                _nextButton.interactable = true;
                return;
            }

            int count = _playersTable.GetHumanPlayersCount();
            _nextButton.interactable = count >= 2;
        }
    }
}
