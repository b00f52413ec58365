/*
 * Table of scenario maps that reports each selection to its page, refuses SelectItem while
 * selection is off, and sorts by name, player count or size by reordering siblings. It also sizes
 * its item container to fit the item count.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MainMenu
{
    public class ScenarioTable : TableController
    {
        public SelectScenarioPage _page;
        public Sprite _imageSelected;
        public Sprite _imageUnselected;
        public Sprite _imageDisabled;
        public float _itemsOffset = 30;
        /// <summary>
        /// Checked by SelectItem; false until EnableSelection(true) is called.
        /// </summary>
        bool _selectionEnabled;

        protected override void OnItemSelect(Transform selection)
        {
            base.OnItemSelect(selection);
            _page.OnMapSelect(selection);
        }

        public void EnableSelection(bool value)
        {
            _selectionEnabled = value;
        }

        public override void SelectItem(int index)
        {
            if (_selectionEnabled)
            {
                base.SelectItem(index);
            }           
        }

        public void LayoutItems()
        {
            RectTransform rect = _items.GetComponent<RectTransform> ();
            // Height is one offset per item, and the block is shifted down by half that height, so
            // 10 items at 30 give height 300 at y -150.
            rect.sizeDelta = new Vector2 (0, _itemsOffset * _items.childCount);
            rect.anchoredPosition = new Vector2 (0, -_itemsOffset * (_items.childCount / 2f));
        }

        private class ItemsSorter : IComparer<Transform>
        {
            TableItemController.Type _type;

            public ItemsSorter(TableItemController.Type type)
            {
                _type = type;
            }

            /// <summary>
            /// Delegates to TableItemController.Compare with the chosen sort key.
            /// </summary>
            public int Compare(Transform i1, Transform i2)
            {
                TableItemController item1 = i1.GetComponent<TableItemController>();
                TableItemController item2 = i2.GetComponent<TableItemController>();

                return item1.Compare(item2, _type);
            }
        }

        public void SortByName()
        {
            Sort(new ItemsSorter(TableItemController.Type.NAME));
        }

        public void SortByPlayers()
        {
            Sort(new ItemsSorter(TableItemController.Type.PLAYERS));
        }

        public void SortBySize()
        {
            Sort(new ItemsSorter(TableItemController.Type.SIZE));
        }

        public void Sort(IComparer<Transform> comparer)
        {
            List<Transform> items = new List<Transform>();

            foreach (Transform t in _items)
            {
                items.Add(t);
            }

            // List.Sort is not stable, so items that are equal under the key may change order.
            items.Sort(comparer);

            foreach (Transform t in items)
            {
                // Moving each item to the end in sorted order leaves the siblings in that order.
                t.SetAsLastSibling();
            }

            // The selected item may have moved, so it is reselected at its new sibling index,
            // through the gated SelectItem.
            if (_selection)
            {
                SelectItem(_selection.GetComponent<Transform>().transform.GetSiblingIndex());
            }
        }
    }
}
