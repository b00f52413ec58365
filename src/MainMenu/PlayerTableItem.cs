/*
 * One player slot in the scenario setup table. It is built from a scenario player node and lets
 * the user change faction, colour, hero, name and human or AI control; PlayersTable.Adapt reads
 * the public fields back into the XML. The item finds its PlayersTable two levels up (item, slot,
 * table) and reports every control change to it, which keeps the human count current. Pointer
 * handlers tell a short tap, which fires the button and in the full version cycles the faction,
 * from a 0.3 second hold, which opens a rename window.
 */
using Modal;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace MainMenu
{
    public class PlayerTableItem : DragAndDrop.Item, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
    {
        private Button _button;
        public PlayersTable _table;
        public Text _textName;
        public string _playerName;
        public Text _faction;
        public string _factionName;    
        public int _colorIndex;
        public bool _isHuman;
        public Image _factionIcon;
        public Image _flag;
        public Image _background;
        public Image _controls;
        public TimedHint _hint;
        private int _playerIndex;
        private List<string> _heroes = new List<string>();
        public Image _heroImage;
        private int _heroIndex;
        private bool _pointerValid;

        public string GetHero()
        {
            return _heroes[_heroIndex];
        }

        public override void Awake()
        {
            base.Awake();
            _button = GetComponent<Button>();
            // Copies the material so that setting this flag's colour does not recolour the flags
            // of other items sharing it.
            _flag.material = new Material(_flag.material);
            _table = transform.parent.parent.GetComponent<PlayersTable>();          
        }

        public void LoadFromXml(XmlNode node)
        {
            _background.raycastTarget = true;
            _textName.gameObject.SetActive(true);
            _playerName = XmlHelper.GetAttr(node, "name", null);
            _colorIndex = XmlHelper.GetAttrInt(node, "color", 0);
            // One-based player number taken from the slot position, used in default names; slot 0
            // gives 1.
            _playerIndex = transform.parent.GetSiblingIndex() + 1;
            _faction.gameObject.SetActive(true);            
            OnChangeFaction(XmlHelper.GetAttr(node, "faction", null));
            if (GameConfiguration._gameVersion == GameVersion.Demo)
            {
                // OnChangeFaction has already selected Random at index 0. The demo steps once
                // more, to the first named hero, or stays on Random when the list holds no heroes.
                OnChangeHero();
            }
            _isHuman = XmlHelper.GetAttr(node, "playerType", "Computer") == "Human";
            _controls.gameObject.SetActive(!_table.IsSinglePlayer());
            SetControls(_isHuman);
        }

        private void OnChangeFaction(string faction)
        {
            _factionName = faction;
            _faction.text = UnityHelper.MakeUpperFirstChar(faction);
            _factionIcon.sprite = Resources.Load ("icons/factions/" + faction, typeof(Sprite)) as Sprite;
            _flag.material.SetColor("_redColor", FlagColor.GetColor(_colorIndex));

            _heroes.Clear();
            _heroes = UnitStatsProvider.GetHeroNamesList(new Faction(faction));
            // Index 0 is always Random, so the list is never empty.
            _heroes.Insert(0, "Random");

            // -1 makes the following OnChangeHero land on index 0.
            _heroIndex = -1;
            OnChangeHero();
        }
    
        public void OnChangeName(string playerName)
        {
            _textName.text = _playerName = playerName;
        }

        public void OnChangeColor()
        {
            _colorIndex = _table.FindNextColor(_colorIndex);
            _flag.material.SetColor("_redColor", FlagColor.GetColor(_colorIndex));
        }

        public void OnChangeHero()
        {
            // Wraps around: with three entries, index 2 goes to 0. With one entry nothing changes
            // and the method returns.
            int heroIndex = (_heroIndex + 1)%_heroes.Count;

            if (heroIndex == _heroIndex)
            {
                return;
            }

            _heroIndex = heroIndex;
            string heroName = _heroes[_heroIndex];
            _heroImage.sprite = Resources.Load ("icons/units/" + heroName.ToLower(), typeof(Sprite)) as Sprite;
            _hint.SetText(heroName);
        }

        public void OnChangeControls()
        {
            SetControls(!_isHuman);
        }

        public void SetControls(bool isHuman)
        {
            _isHuman = isHuman;

            // Only the human in slot 1 in single player takes the profile name. Other humans get a
            // label with a Roman numeral, and every AI player gets the same fixed label.
            if (isHuman && _table.IsSinglePlayer() && _playerIndex == 1)
            {
                OnChangeName(GameConfiguration.playerProfile);
            }
            else
            {
                OnChangeName((_isHuman ? "玩家 " + UnityHelper.ToRoman(_playerIndex) + "." : "电脑玩家"));
            }

            UpdateControls();
        }

        private void UpdateControls()
        {
            _controls.sprite = UnityHelper.LoadSprite("icons/other/control_" + (_isHuman ? "human" : "ai"));
            _background.sprite = _isHuman ? _table._redBackground : _table._blueBackground;
            // The table recounts humans on every control change; SetupScenarioPage polls that
            // count to enable starting.
            _table.UpdatePlayersCount();
        }

        /// <summary>
        /// Cycles undead, random, elves, then back to undead; any other faction name goes to
        /// undead.
        /// </summary>
        public void OnClick()
        {
            if (_factionName == "undead")
            {
                OnChangeFaction("random");
            }
            else if (_factionName == "random")
            {
                OnChangeFaction("elves");
            }
            else
            {
                OnChangeFaction("undead");
            }
        }

        public void OnLongClick()
        {
            // Clearing the flag makes the release after a hold skip the tap handling.
            _pointerValid = false;
            Modals.Open(ProfileWindow.Create(_playerName, delegate(string name) { OnChangeName(name); }));
        }

        public virtual void OnPointerDown(PointerEventData pointerEventData)
        {
            // In the demo the flag stays false, so the release does nothing.
            if (GameConfiguration._gameVersion == GameVersion.Demo)
            {
                return;
            }

            _pointerValid = true;

            if (_isHuman == false || _table.IsSinglePlayer() == true)
            {
                return;
            }

            // Invoked by name, so renaming OnLongClick breaks the hold; only human slots in
            // multiplayer get a hold action.
            Invoke("OnLongClick", 0.3f);
        }

        public virtual void OnPointerUp(PointerEventData pointerEventData)
        {
            if (_pointerValid == false)
            {
                return;
            }

            _pointerValid = false;
            CancelInvoke("OnLongClick");
            _button.onClick.Invoke();

            if (GameConfiguration._gameVersion == GameVersion.Full)
            {
                OnClick();
            }
        }

        public virtual void OnPointerExit(PointerEventData pointerEventData)
        {
            _pointerValid = false;
            CancelInvoke("OnLongClick");
        }
    }
}
