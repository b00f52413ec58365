using UnityEngine;

/// <summary>
/// Table of the autosave and the save slots; each row keeps its place, so refilling the table
/// updates the rows.
/// </summary>
public class SavedGamesTable : TableController
{
    public void AddItem(int index, string file, bool isSlot)
    {
        GameObject item;
        if (index < _items.childCount)
        {
            item = _items.GetChild(index).gameObject;
        }
        else
        {
            item = UnityHelper.CreatePrefab("gui/loadGameItemPrefab", _items);
            AddItem(item);
        }

        item.GetComponent<LoadGameTableItem>().SetFile(index, file, isSlot);
    }

    public void DeselectItems()
    {
        SetSelection(null);
    }

    public Transform GetSelection()
    {
        return _selection;
    }
}
