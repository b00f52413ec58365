using UnityEngine;

/// <summary>
/// List of TableItemController rows under _items with one selected row.
/// </summary>
public class TableController : MonoBehaviour
{
    public Transform _items;
    protected Transform _selection;

    public void AddItem(GameObject item)
    {
        item.transform.SetParent(_items, false);
        item.GetComponent<TableItemController>()._table = this;
    }

    public void Clear()
    {
        UnityHelper.DestroyChildren(_items);
        _selection = null;
    }

    public virtual void SelectItem(int index)
    {
        OnItemSelect(_items.GetChild(index));
    }

    /// <summary>
    /// Subclasses see the new selection while _selection still holds the old one.
    /// </summary>
    protected virtual void OnItemSelect(Transform selection)
    {
        SetSelection(selection);
    }

    protected void SetSelection(Transform selection)
    {
        _selection = selection;

        foreach (Transform item in _items)
        {
            item.GetComponent<TableItemController>().Select(item == selection);
        }
    }
}
