/*
 * Generic UI drag and drop: an Item is the first child of a Slot, and Slots are children of an
 * Adapter. While an item is dragged it stops blocking raycasts, so the slot under the pointer gets
 * OnDrop. That slot asks the adapter to move the item into an empty slot or swap it with the item
 * already there. Subclasses override the adapter hooks to update the data behind the items.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace DragAndDrop
{
	public class Adapter : MonoBehaviour
	{
		public virtual void OnDragStart( Item item ) {}

		public virtual	void MoveItem( Item item, Slot from, Slot to )
		{
			item.transform.SetParent( to.transform );
			item.transform.position = to.transform.position;
		}

		public virtual void SwapItems( Item item1, Slot slot1, Item item2, Slot slot2 )
		{
			item1.transform.SetParent( slot2.transform );
			item1.transform.position = slot2.transform.position;

			item2.transform.SetParent( slot1.transform );
			item2.transform.position = slot1.transform.position;
		}

		public void SetSlotsRaycastTargets( bool enabled )
		{
			// Each child of the adapter is expected to carry an Image.
			foreach( Transform child in transform )
				child.GetComponent<Image>().raycastTarget = enabled;
		}
	}

	public class Item : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler
	{
		private CanvasGroup _canvasGroup;
		private Slot        _slot;
		private IRayCastTargets _targets;

		public virtual void Awake()
		{
			_canvasGroup = GetComponent<CanvasGroup>();
		}

		public Slot GetSlot() { return _slot; }

		private void SetRaycastTargets( bool value )
		{
			if( _targets != null )
				_targets.SetRaycastTargets( value );
		}

		public void SetRaycastTargets( IRayCastTargets targets )
		{
			_targets = targets;
		}

		public virtual void OnBeginDrag( PointerEventData eventData )
		{
			// Lets raycasts pass through the dragged item so the slot beneath it receives the
			// drop.
			_canvasGroup.blocksRaycasts = false;
			_slot = transform.parent.GetComponent<Slot>();
			SetRaycastTargets( true );

			if( !_slot )
				return;

			// Moves the source slot last among its siblings so the dragged item draws above the
			// other slots; ResetPosition restores the order.
			_slot.transform.SetAsLastSibling();
			_slot.GetHandler().OnDragStart( this );
		}

		public virtual void OnDrag( PointerEventData eventData )
		{
			if( !_slot )
				return;

			// Offsets from the slot by pointer travel: pressed at (100,50) and now at (130,40),
			// the item sits 30 right and 10 below it.
			Vector3 dragDelta = eventData.position - eventData.pressPosition; // delta moved from pointer down
			transform.position = _slot.transform.position + dragDelta;
		}

		public virtual void OnEndDrag( PointerEventData eventData )
		{
			if( !_slot )
				return;

			_slot.ResetPosition();
			_canvasGroup.blocksRaycasts = true;
			SetRaycastTargets( false );
			// Snaps to the parent, which a drop may have changed to the new slot.
			transform.position = transform.parent.position;
		}

		public virtual void OnPointerClick( PointerEventData eventData )
		{
		}
	}

	public class Slot : MonoBehaviour, IDropHandler
	{
		private Adapter _handler;
		/// <summary>
		/// Captured in Awake so the slot can return to its place after being moved last during a
		/// drag.
		/// </summary>
		private int     _siblingIndex;

		public virtual void Awake()
		{
			_handler = transform.parent.GetComponent<Adapter>();
			_siblingIndex = transform.GetSiblingIndex();
		}

		public Adapter GetHandler() { return _handler; }

		public int GetIndex() { return _siblingIndex; }

		public Item GetItem() { return transform.childCount > 0 ? transform.GetChild( 0 ).GetComponent<Item>() : null; }

		public void ResetPosition()
		{
			transform.SetSiblingIndex( _siblingIndex );
		}

		private void DropItem( Item item )
		{
			if( transform.childCount > 0 )
			{
				var to = transform.GetChild( 0 );
				var item2 = to.GetComponent<Item>();

				_handler.SwapItems( item, item.GetSlot(), item2, this );
			}
			else
			{
				_handler.MoveItem( item, item.GetSlot(), this );
			}
		}

		public void OnDrop( PointerEventData eventData )
		{
			var item = eventData.pointerDrag.GetComponent<Item>();
			// Ignores drags of non-items and drops back onto the item's own slot.
			if( !item || item.transform.parent == transform )
				return;

			DropItem( item );
		}
	}
}
