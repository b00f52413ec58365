/*
 * Base for animated panel bars. Awake caches the Animator and the fill Image under the first
 * child. Show and Hide fire opposite triggers and track visibility for subclasses.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ArmyPanel
{
	public class Bar : MonoBehaviour
	{
		protected Animator _animator;
		protected Image    _image;

		protected bool _isVisible;

		public bool IsVisible() { return _isVisible; }

		public void Awake()
		{
			_animator = GetComponent<Animator>();
			_image = transform.GetChild( 0 ).Find( "fill" ).GetComponent<Image>();
		}

		public virtual void Show()
		{
			_animator.SetTrigger( "Show" );
			// Clearing the opposite trigger stops a pending Hide from playing after this Show.
			_animator.ResetTrigger( "Hide" );
			_isVisible = true;
		}

		public void Hide()
		{
			_animator.SetTrigger( "Hide" );
			_animator.ResetTrigger( "Show" );
			_isVisible = false;
		}
	}
}
