/*
 * Scenario map row that can be disabled. A disabled row keeps the disabled sprite whatever its
 * selection state, shows a short hint when clicked, and sorts after the enabled rows.
 */
using Modal;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MainMenu
{
    public class ScenarioTableItem : MapTableItem 
    {
        bool _disabled;

        public override void Disable ()
        {
            base.Disable ();
            _disabled = true;
        }

        public override void OnPointerClick (PointerEventData eventData)
        {
            base.OnPointerClick (eventData);

            if (_disabled)
            {
                // Half the size with y flipped, so from the item's centre the hint sits at its
                // lower right corner; a 200 by 40 item adds (100, -20).
                Vector2 pos = ((RectTransform)transform).sizeDelta * 0.5f;
                pos [1] *= -1;
                Vector2 hintPos = HintableItem.GetPositionOnCanvas(transform, new Vector2(0.5f, 0.5f)) + pos;
                Modals.Open(SimpleHint.Create("Not available in demo version.", hintPos, 1.0f));
            }
        }

        public override void Select (bool b)
        {
            ScenarioTable table = (ScenarioTable)_table;
            Image srcImage = GetComponent<Image>();

            if (_disabled)
            {
                srcImage.sprite = table._imageDisabled;
                return;
            }

            srcImage.sprite = b ? table._imageSelected : table._imageUnselected;
        }

        public override int Compare (TableItemController item, TableItemController.Type type)
        {
            ScenarioTableItem item1 = GetComponent<ScenarioTableItem>();
            ScenarioTableItem item2 = item.GetComponent<ScenarioTableItem>();

            // Disabled state outranks the sort key, and two rows with the same state fall back to
            // the base comparison.
            if (item1._disabled && !item2._disabled)
            {
                return 1;
            }

            if (!item1._disabled && item2._disabled)
            {
                return -1;
            }

            return base.Compare(item, type);
        }
    }
}
