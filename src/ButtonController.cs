/*
 * Plays the animator's Show or Hide trigger, clearing the opposite one so only the latest request
 * fires.
 */
using UnityEngine;

public class ButtonController : MonoBehaviour
{
	private Animator _animator;

	public void Awake()
	{
		_animator = GetComponent<Animator>();
	}

	public void Show()
	{
		_animator.ResetTrigger( "Hide" );
		_animator.SetTrigger( "Show" );
	}

	public void Hide()
	{
		_animator.ResetTrigger( "Show" );
		_animator.SetTrigger( "Hide" );
	}
}
