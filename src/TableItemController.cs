using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Row of a TableController; a click selects it through the table.
/// </summary>
public class TableItemController : MonoBehaviour, IPointerClickHandler
{
    public enum Type
    {
        NAME,
        PLAYERS,
        SIZE
    }

    /// <summary>
    /// Set by TableController.AddItem.
    /// </summary>
    public TableController _table;

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        _table.SelectItem(transform.GetSiblingIndex());
    }

    public virtual void Select(bool b)
    {
        GetComponent<Image>().color = b ? Color.yellow : Color.white;
    }

    /// <summary>
    /// Order of this row against another for the given column; rows of a plain table are equal.
    /// </summary>
    public virtual int Compare(TableItemController item, Type type)
    {
        return 0;
    }
}
