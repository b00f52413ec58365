/*
 * Lists the bundled world maps, shows details of the selected one and passes them as
 * ScenarioContent to the next page. Open builds one row per map text asset, sorts the rows and
 * selects the first. OnMapSelect fills the shared ScenarioContent and the labels, and Close clears
 * the rows so the next Open starts empty.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MainMenu
{
    public class SelectScenarioPage : PageController
    {
        public PageController _nextPage;
        public Button _nextButton;    
        public ScenarioTable _table;
        public Text _labelName;
        public Text _labelSize;
        public Text _labelPlayers;
        private ScenarioContent _content;

        private void CreateItem(TextAsset mapText, bool selectable)
        {
            GameObject go = UnityHelper.CreatePrefab("mainMenu/mapItemPrefab", _table.transform, null);
            MapTableItem mti = go.GetComponent<MapTableItem>();
            mti.LoadFromXml(mapText.text);

            if (selectable == false)
            {
                mti.Disable();
            }

            _table.AddItem(go);
        }

        public override void Open(PageContent content)
        {
            base.Open(content);
            bool isDemo = GameConfiguration._gameVersion == GameVersion.Demo;

            // The demo map is added first, and in the demo it is the only selectable row.
            if (isDemo)
            {
                TextAsset mapText = Resources.Load("maps/world/_demo") as TextAsset;
                CreateItem(mapText, true);
            }

            Object[] scenarios = Resources.LoadAll("maps/world");

            foreach (Object o in scenarios)
            {
                TextAsset mapText = o as TextAsset;
                if (mapText == null)
                {
                    continue;
                }

                // Assets named with disabled_ or _demo are never listed in this loop; the demo map
                // is added only above.
                if (mapText.name.StartsWith("disabled_"))
                {
                    continue;    
                }

                if (mapText.name.StartsWith("_demo"))
                {
                    continue;    
                }
                               
                // In the demo every other map is added but disabled.
                CreateItem(mapText, !isDemo);
            }
            _table.LayoutItems();
            GameTypeContent gtc = content as GameTypeContent;

            // Only GameTypeContent starts a new ScenarioContent, which OnMapSelect then writes
            // into.
            if (gtc != null)
            {
                _content = new ScenarioContent {_type = gtc._type};
            }

            // Selection is turned on just for the first pick. Sorting puts disabled rows last, so
            // in the demo index 0 is the demo map; after that the demo turns selection off.
            _table.EnableSelection(true);
            _nextButton.interactable = false;

            _table.SortByName();
            _table.SelectItem(0);

            _table.EnableSelection(!isDemo);
        }

        public override void Close()
        {
            _table.Clear();
            base.Close();
        }

        public void OnMapSelect(Transform selection)
        {
            _nextButton.interactable = true;
            MapTableItem mti = selection.GetComponent<MapTableItem>();
            // Maps the size code to a label: M, L and XL each have their own label, and anything
            // else gets this default.
            string fullSize = "小";

            if (mti._textSize.text == "M")
            {
                fullSize = "中";
            }
            else if (mti._textSize.text == "L")
            {
                fullSize = "大";
            }
            else if (mti._textSize.text == "XL")
            {
                fullSize = "很大";
            }

            _content._name = mti._textName.text;
            _content._size = fullSize;
            _content._file = mti.GetTextFile();
            _labelName.text = mti._textName.text;
            _labelSize.text = fullSize;
            _labelPlayers.text = mti._textPlayers.text;
        }

        public void OnClickNext()
        {
            _menu.ChangePage(_nextPage, _content);
            return;
        }
    }
}
