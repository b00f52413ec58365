/*
 * Draggable army-panel icon for one army unit, built from a prefab by Create. Pointer down stamps
 * a time. Releasing within 0.3 seconds without dragging counts as a click, and Update reports a
 * long click to the adapter once a press passes 0.3 seconds; starting a drag cancels both. A click
 * hands the unit to the adapter when activation is enabled, and otherwise opens a stats window.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ArmyPanel
{
	public class UnitItem : DragAndDrop.Item, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
	{
		private ArmyController.ArmyUnit _unit;
		private Image       _icon;
		private Material    _backgroundMaterial;
		private Text        _count;
		private ArmyAdapter _adapter;
		private bool        _enableActivation;

		/// <summary>
		/// -1 means no press is pending; drag start, release and a long click all reset it here.
		/// </summary>
		private float _pointerPressedTime = -1;

		public static UnitItem Create( ArmyController.ArmyUnit unit, Transform parent, ArmyAdapter adapter = null, bool enableActivation = false )
		{
			var prefab = UnityHelper.CreatePrefab( "gui/armyPanel/unitPrefab", parent );
			prefab.transform.localPosition = Vector3.zero;
			prefab.transform.localScale = Vector3.one;

			var item = prefab.GetComponent<UnitItem>();
			item._icon = item.transform.Find( "icon" ).GetComponent<Image>();
			item._icon.sprite = UnityHelper.LoadSprite( "icons/units/" + unit._desc.Name );
			item._count = item.transform.Find( "count" ).GetComponent<Text>();
			var shield = item.transform.Find( "shield" ).GetComponent<Image>();
			// Copies the shared materials so tinting this item leaves other items alone; OnDestroy
			// frees the copies.
			item._icon.material = new Material( item._icon.material );
			item._backgroundMaterial = shield.material = new Material( shield.material );
			item._unit = unit;
			item._adapter = adapter;
			item._enableActivation = enableActivation;
			item.UpdateGraphics();

			return item;
		}

		public ArmyController.ArmyUnit GetUnit() { return _unit; }

		private void OnDestroy()
		{
			// The item's own material copies go with it.
			Destroy( _icon.material );
			Destroy( _backgroundMaterial );
		}

		public override void OnBeginDrag( PointerEventData eventData )
		{
			base.OnBeginDrag( eventData );
			_pointerPressedTime = -1;
		}

		public override void OnEndDrag( PointerEventData eventData )
		{
			base.OnEndDrag( eventData );
		}

		public void OnPointerDown( PointerEventData eventData )
		{
			_pointerPressedTime = Time.time;
		}

		public void OnPointerUp( PointerEventData eventData )
		{
			// A short press: down at 10.0 and up at 10.2 clicks, while by 10.4 Update has already
			// sent a long click and reset the stamp.
			if( !eventData.dragging && (_pointerPressedTime >= 0 && Time.time < _pointerPressedTime + 0.3f ))
				OnClick();

			_pointerPressedTime = -1;
		}

		public void OnClick()
		{
			if( _enableActivation )
				_adapter.ClickItem( _unit );
			else
				Modals.Open( UnitStatsWindow.Create( _unit._desc, null, true ) );
		}

		private void UpdateGraphics()
		{
			// Without activation every item draws as active; with it, inactive units are greyed
			// and kept at normal size while active ones grow by 10%.
			bool isActive = !_enableActivation || _unit._isActive;
			_icon.material.SetColor( "_Color", isActive ? Color.white : new Color( 0.5f, 0.5f, 0.5f, 1.0f ) );
			_backgroundMaterial.color = isActive ? Color.white : new Color( 0.5f, 0.5f, 0.5f, 1.0f );
			transform.localScale = isActive ? new Vector3( 1.1f, 1.1f, 1.1f ) : new Vector3( 1, 1, 1 );

			// The count label shows only for stacks larger than one.
			_count.gameObject.SetActive( _unit._desc.GetCount() > 1 );
			_count.text = _unit._desc.GetCount().ToString();
		}

		public void Update()
		{
			if( _unit == null )
				return;

			UpdateGraphics();

			if( _pointerPressedTime > 0 && Time.time > _pointerPressedTime + 0.3f )
			{
				// Items made without an adapter (army property and battle windows) have no long click.
				if( _adapter != null )
					_adapter.OnLongClick( this );
				_pointerPressedTime = -1;
			}
		}
	}
}
