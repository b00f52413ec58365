/*
 * Selecting the already selected row saves into the slot at that row's sibling index; any other
 * row is only selected.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameMenu
{
	public class SaveGameTable : SavedGamesTable
	{
		public GameMenuController _menu;

		protected override void OnItemSelect( Transform selection )
		{
			if( _selection == selection )
				_menu.SaveGame( selection.GetSiblingIndex() );
			else
				base.OnItemSelect( selection );
		}
	}
}
