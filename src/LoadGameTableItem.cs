using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Row of a saved games table: the autosave or a numbered slot, with the time of its save.
/// </summary>
public class LoadGameTableItem : TableItemController
{
    public Text _name;
    public Text _date;

    private string _file;

    /// <summary>
    /// A null file leaves the row empty.
    /// </summary>
    public void SetFile(int index, string file, bool isSlot)
    {
        _file = file;
        _name.text = isSlot ? "Slot " + index : "Autosave";
        _date.text = file == null ? "Empty" : File.GetLastWriteTime(file).ToString("yyyy-MM-dd HH:mm");
    }

    public bool IsEmpty()
    {
        return _file == null;
    }

    public string GetTextFile()
    {
        return File.ReadAllText(_file);
    }
}
