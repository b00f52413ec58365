/*
 * Scrolls a GridLayoutGroup vertically by dragging, moving its own local y between 0 and the
 * amount by which the content is taller than the panel height.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScrollableLayout : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {
    private GridLayoutGroup _layout;
    private float _startPosition;
    private float _maximum;
    private bool _isActive;
    public float _panelHeight = 870.0f;

    private void Awake()
    {
        _layout = transform.GetComponent<GridLayoutGroup>();
    }

	public void OnBeginDrag(PointerEventData eventData)
    {
        _startPosition = transform.localPosition.y;
        // Counts each child as one cell row and adds the top padding; for example, 12 children of
        // height 100 with padding 20 give 1220 - 870 = 350, and a result of 0 or less turns
        // dragging off.
        _maximum = transform.childCount * _layout.cellSize.y + _layout.padding.top - _panelHeight;
        _isActive = _maximum > 0.0f;
    }

	public void OnDrag(PointerEventData eventData)
    {
        if (!_isActive) {
            return;
        }
        float dy = (eventData.pressPosition.y - eventData.position.y) * 1.5f;
        float y = Mathf.Clamp(_startPosition - dy, 0.0f, _maximum);
        transform.localPosition = new Vector3(transform.localPosition.x, y, transform.localPosition.z);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
    }
}
