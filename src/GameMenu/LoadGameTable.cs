/*
 * Selecting the already selected row loads that save. Its text is parsed as XML, and the root
 * element opens a loading window. An empty row does nothing, and any other row is only selected.
 */
using System.IO;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

namespace GameMenu
{
	public class LoadGameTable : SavedGamesTable
	{
		public GameMenuController _menu;

		protected override void OnItemSelect( Transform selection )
		{
			if( _selection == selection )
			{
				var loadGameItem = selection.GetComponent<LoadGameTableItem>();

				if( loadGameItem.IsEmpty() )
					return;

				var xmlDoc = new XmlDocument();
				// No external resources are fetched while parsing.
				xmlDoc.XmlResolver = null;
				xmlDoc.LoadXml( loadGameItem.GetTextFile() );

				XmlNode settingsNode = xmlDoc.DocumentElement;
				var window = LoadingSceneWindow.Create( settingsNode );
				Modals.Open( window );
			}
			else
			{
				base.OnItemSelect( selection );
			}
		}
	}
}
