/*
 * Screen input contract: click, long click at a position, drag start, move and end, keys, rotation
 * and zoom.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public interface UIController
{
    void OnClick(PointerEventData eventData);
    void OnClickLong(Vector3 position);
    void OnBeginDrag(PointerEventData eventData);
	void OnDrag(PointerEventData eventData);
    void OnEndDrag(PointerEventData eventData);
	void OnKeyPressed(KeyCode key);
    void OnRotation(float value);
    void OnZoom(float value);
}
