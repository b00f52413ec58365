/*
 * Lists saved games for one game type and loads the chosen one. Open receives the game type, fills
 * the table with the autosave row and four slot rows from that type's folder under the persistent
 * data path, and leaves nothing selected. Update then enables the next button only while a
 * non-empty row is selected. OnClickNext is also reached from LoadGameTable when a selected row is
 * picked again; it parses the row's text as XML and hands the root to the scene loader.
 */
using System.IO;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

namespace MainMenu
{
    public class LoadGamePage : PageController
    {
        public SavedGamesTable _table;
        public GameObject _itemPrefab;
        public Button _nextButton;
        private GameType _gameType;

        /// <summary>
        /// Expects GameTypeContent; any other content makes gtc null and the next line throws. Row
        /// 0 is the autosave and rows 1 to 4 are save slots; a missing file adds an empty row.
        /// </summary>
        public override void Open(PageContent content)
        {
            base.Open(content);
            GameTypeContent gtc = content as GameTypeContent;
            _gameType = gtc._type;
            // The folder name is the enum's name, for example persistentDataPath/Singleplayer for
            // GameType.Singleplayer.
            string path = Application.persistentDataPath + "/" + _gameType.ToString();
            
            UnityHelper.PrepareFolder(path);

            string[] autosaveFiles = Directory.GetFiles(path, "autosave.dat");
            _table.AddItem(0, (autosaveFiles.Length > 0) ? autosaveFiles[0] : null, false);

            for (int i = 1; i <= 4; ++i)
            {
                string pattern = "slot" + i.ToString() + "*.dat";
                // For slot 2 the pattern is slot2*.dat; if several files match, only the first one
                // returned is shown.
                string[] slotFiles = Directory.GetFiles(path, pattern);
                _table.AddItem(i, (slotFiles.Length > 0) ? slotFiles[0] : null, true);
            }

            _nextButton.interactable = false;
            _table.DeselectItems();
        }

        public void Update()
        {
            Transform s = _table.GetSelection();
            LoadGameTableItem lgi = s ? s.GetComponent<LoadGameTableItem>() : null;
            _nextButton.interactable = lgi && !lgi.IsEmpty();
        }
        
        public void OnClickNext()
        {
            GameConfiguration._gameType = _gameType;
            Transform selection = _table.GetSelection();
            LoadGameTableItem loadGameItem = selection.GetComponent<LoadGameTableItem>();
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(loadGameItem.GetTextFile());
            XmlNode node = doc.DocumentElement;
            Close();
            MenuController.LoadScene(node);
        }       
    }
}
