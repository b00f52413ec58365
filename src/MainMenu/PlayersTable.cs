/*
 * Holds a fixed set of slot children for one scenario's players; each slot is either empty or
 * holds one PlayerTableItem. LoadItems clears the slots and fills them from the scenario's players
 * node, then makes the first one (single player) or two (multiplayer) filled slots human. Adapt
 * later walks the same nodes in the same order and writes each slot's name, faction, colour,
 * control and hero back into the XML. Colour picking and the human count both scan the filled
 * slots.
 */
using UnityEngine;
using System.Xml;

namespace MainMenu
{
    public class PlayersTable : DragAndDrop.Adapter
    {
        /// <summary>
        /// No more than this many slots are filled; nodes past the limit are ignored.
        /// </summary>
        public static int MaxPlayersCount = 4;
        private int _humanPlayersCount;
        private bool _isSinglePlayer = true;
        public Sprite _redBackground;
        public Sprite _blueBackground;

        public bool IsSinglePlayer()
        {
            return _isSinglePlayer;
        }

        public void Clear()
        {
            foreach (Transform t in transform)
            {
                UnityHelper.DestroyChildren(t);
                // Emptied slots stop catching raycasts, and LoadItems turns them back on only for
                // the slots it fills.
                t.GetComponent<UnityEngine.UI.Image>().raycastTarget = false;
            }
        }

        public void LoadItems(XmlNode scenarioNode, GameType type)
        {
            Clear();

            _isSinglePlayer = type == GameType.Singleplayer;

            // The slot index trails the node by one. The first player node comes in at -1 and is
            // expected to be the skipped Independents entry, so the next node fills slot 0. With
            // nodes Independents, A, B, C, D, E the indices run -1 to 4, and E hits the limit.
            int itemIndex = -1;

            XmlNode startPositionsNode = scenarioNode.SelectSingleNode (".//players");
            for (XmlNode node = startPositionsNode.FirstChild; node != null; node = node.NextSibling, ++itemIndex)
            {
                if (itemIndex >= MaxPlayersCount)
                {
                    break;
                }

                string playerType = node.Attributes["name"].Value;

                if (playerType == "Independents")
                {
                    continue;
                }

                Transform parent = transform.GetChild(itemIndex);
                parent.GetComponent<UnityEngine.UI.Image>().raycastTarget = true;

                string itemPrefabName = GameConfiguration._gameVersion == GameVersion.Demo ? "playerDemoItemPrefab" : "playerItemPrefab";

                GameObject item = UnityHelper.CreatePrefab("mainMenu/" + itemPrefabName, parent, null);
                PlayerTableItem pti = item.GetComponent<PlayerTableItem>();
                pti.LoadFromXml(node);
            }

            // Overrides the playerType read from XML: the first filled slot, or the first two,
            // become human and the rest become AI.
            SetHumanPlayers(_isSinglePlayer ? 1 : 2);
        }

        private void AdaptBonus(XmlNode player, StartBonus bonus)
        {
            if (bonus == StartBonus.Random)
            {
                // Picks any StartBonus value but Random, the first name.
                bonus = (StartBonus)UnityEngine.Random.Range(1, System.Enum.GetNames(typeof (StartBonus)).Length);
            }

            XmlDocument doc = player.OwnerDocument;
            string uri = doc.DocumentElement.NamespaceURI;

            XmlNode startBonusNode = doc.CreateNode(XmlNodeType.Element, "startBonus", uri);
            XmlNode optionNode = doc.CreateNode(XmlNodeType.Element, bonus.ToString().ToLower(), uri);
            startBonusNode.AppendChild(optionNode);
            player.AppendChild(startBonusNode);
        }

        private void AdaptHero(XmlNode node, string heroName)
        {
            foreach (XmlNode armyNode in node)
            {
                if (armyNode.Name != "army")
                {
                    continue;
                }

                foreach (XmlNode unitNode in armyNode)
                {
                    // Only the first unit of type randomHero across the player's army nodes is
                    // replaced.
                    if (unitNode.Name == "unit" && XmlHelper.GetAttr(unitNode, "type", null) == "randomHero")
                    {
                        XmlHelper.SetAttr(unitNode, "type", heroName);
                        return;
                    }
                }
            }
        }

        public void Adapt(XmlNode playersNode)
        {
            int aiCounter = 0;

            // Uses the same offset-by-one walk as LoadItems, so each node maps back to the slot it
            // filled.
            int itemIndex = -1;

            for (XmlNode node = playersNode.FirstChild; node != null; node = node.NextSibling, ++itemIndex)
            {
                if (itemIndex >= MaxPlayersCount)
                {
                    break;
                }

                string playerType = node.Attributes["name"].Value;

                if (playerType == "Independents")
                {
                    continue;
                }

                Transform parent = transform.GetChild(itemIndex);
                GameObject item = parent.GetChild(0).gameObject;
                PlayerTableItem pti = item.GetComponent<PlayerTableItem>();
                string playerName = pti._playerName;

                // Appends the running AI count through UnityHelper.ToRoman, so AI names stay
                // distinct even though SetControls gives them all the same label.
                if (pti._isHuman == false)
                {
                    playerName += " " + UnityHelper.ToRoman(++aiCounter) + ".";
                }

                XmlHelper.SetAttr(node, "name", playerName);
                XmlHelper.SetAttr(node, "faction", pti._factionName);
                XmlHelper.SetAttr(node, "color", pti._colorIndex.ToString());
                XmlHelper.SetAttr(node, "playerType", pti._isHuman ? "Human" : "Computer");
                string heroName = pti.GetHero();

                // A Random choice leaves the hero in the XML untouched.
                if (heroName != "Random")
                {
                    AdaptHero(node, heroName);
                }
            }
        }

        /// <summary>
        /// Also counts the asking item's own colour, so FindNextColor returns the current colour
        /// only when every colour is taken.
        /// </summary>
        private bool IsColorUsed(int color)
        {
            foreach (Transform parent in transform)
            {
                if (parent.childCount == 0)
                {
                    continue;
                }

                PlayerTableItem pti = parent.GetChild(0).GetComponent<PlayerTableItem>();

                if (color == pti._colorIndex)
                {
                    return true;
                }
            }

            return false;
        }

        private int GetNextColor(int actual)
        {
            // Colour indices run from 0 to 4 and wrap, so 4 goes to 0.
            return actual == 4 ? 0 : actual + 1;
        }

        /// <summary>
        /// Steps forward past colours held by filled slots. From 2, with 3 taken and 4 free, it
        /// returns 4. If every other colour is taken, the loop stops back at index and returns it.
        /// </summary>
        public int FindNextColor(int index)
        {
            int colorIndex = index;
            do
            {
                colorIndex = GetNextColor(colorIndex);
            } 
            while (IsColorUsed(colorIndex) && colorIndex != index);

            return colorIndex;
        }

        public int GetHumanPlayersCount()
        {
            return _humanPlayersCount;
        }
           
        public void UpdatePlayersCount()
        {
            _humanPlayersCount = 0;

            foreach (Transform parent in transform)
            {
                if (parent.childCount == 0)
                {
                    continue;
                }
                PlayerTableItem pti = parent.GetChild(0).GetComponent<PlayerTableItem>();
                if (pti._isHuman)
                {
                    _humanPlayersCount++;
                }
            }
        }

        /// <summary>
        /// The first count filled slots, in child order, become human and the rest become AI.
        /// </summary>
        private void SetHumanPlayers(int count)
        {
            foreach (Transform parent in transform)
            {
                if (parent.childCount == 0)
                {
                    continue;
                }

                PlayerTableItem pti = parent.GetChild(0).GetComponent<PlayerTableItem>();
                pti.SetControls(count > 0);
                count--;
            }
        }

        public void RandomizePlayersOrder()
        {
            foreach (Transform t in transform)
            {
                // Range with ints excludes the upper bound, so every index up to the last is drawn.
                t.SetSiblingIndex(UnityEngine.Random.Range(0, transform.childCount));
            }

            // Pushes empty slots to the end. Walking backwards means each move only shifts
            // children already checked, so [E1, A, E2, B] becomes [A, B, E2, E1].
            for (int i = transform.childCount - 1; i >= 0; --i)
            {
                Transform t = transform.GetChild(i);
                if (t.childCount == 0)
                {
                    t.SetAsLastSibling();
                }
            }
        }
    }
}
