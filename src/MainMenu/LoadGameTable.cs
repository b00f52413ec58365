using UnityEngine;

namespace MainMenu
{
    public class LoadGameTable : SavedGamesTable
    {
        public LoadGamePage _loadGamePage;

        /// <summary>
        /// Selecting the row that is already selected loads it at once, unless it is empty; any
        /// other row just becomes the selection.
        /// </summary>
        protected override void OnItemSelect(Transform selection)
        {
            if (_selection == selection && !selection.GetComponent<LoadGameTableItem>().IsEmpty())
            {
                _loadGamePage.OnClickNext();
            }
            else
            {
                base.OnItemSelect(selection);
            }
        }   
    }
}
