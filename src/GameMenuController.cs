using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// In-game menu: saves into one of four slots, loads a saved game or leaves to the main menu.
/// </summary>
public class GameMenuController : MonoBehaviour
{
	public SavedGamesTable _saveTable;
	public SavedGamesTable _loadTable;

	static string GetFolder()
	{
		return Application.persistentDataPath + "/" + GameConfiguration._gameType.ToString();
	}

	/// <summary>
	/// Rows as on the main menu's load page: row 0 the autosave, rows 1 to 4 the slots.
	/// </summary>
	static void FillTable(SavedGamesTable table)
	{
		string path = GetFolder();
		UnityHelper.PrepareFolder(path);

		string[] autosaveFiles = Directory.GetFiles(path, "autosave.dat");
		table.AddItem(0, autosaveFiles.Length > 0 ? autosaveFiles[0] : null, false);
		for (int i = 1; i <= 4; ++i) {
			string[] slotFiles = Directory.GetFiles(path, "slot" + i + "*.dat");
			table.AddItem(i, slotFiles.Length > 0 ? slotFiles[0] : null, true);
		}
		table.DeselectItems();
	}

	public void Show()
	{
		gameObject.SetActive(true);
		OnShowSave();
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void OnShowSave()
	{
		FillTable(_saveTable);
		_saveTable.gameObject.SetActive(true);
		_loadTable.gameObject.SetActive(false);
	}

	public void OnShowLoad()
	{
		FillTable(_loadTable);
		_loadTable.gameObject.SetActive(true);
		_saveTable.gameObject.SetActive(false);
	}

	/// <summary>
	/// Row 0 is the autosave, which only the end of a human turn writes.
	/// </summary>
	public void SaveGame(int slot)
	{
		if (slot == 0) {
			return;
		}

		FindObjectOfType<GameController>().SaveGame(GetFolder() + "/slot" + slot + ".dat");
		FillTable(_saveTable);
	}

	public void OnQuit()
	{
		SceneManager.LoadScene("mainMenu");
	}
}
