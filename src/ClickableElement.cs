/*
 * Raises one UnityEvent on either a collider mouse press or a UI pointer down.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class ClickableElement : MonoBehaviour, IPointerDownHandler
{
	public UnityEvent _event = new UnityEvent();

	public void OnMouseDown()
	{
		_event.Invoke();
	}

	public void OnPointerDown( PointerEventData eventData )
	{
		_event.Invoke();
	}
}
