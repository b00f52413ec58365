/*
 * Clickable tutorial pointer that fades out and opens a hint at its own position. Update hides it
 * once the fade reaches "End", and closing the hint shows it again.
 */
using UnityEngine;


public class PointerHintItem : MonoBehaviour
{
	public string _text;

	Animator _animator;

	// MAIN INTERFACE --------------------------

	public void Awake()
	{
		_animator = GetComponent<Animator>();
	}

	public void OnClick()
	{
		_animator.SetTrigger("FadeOut");
		// The hint is placed at the item's centre, using pivot 0.5, 0.5.
		var posOnCanvas = Modal.HintableItem.GetPositionOnCanvas(transform, new Vector2(0.5f, 0.5f));
		Modals.Open(Modal.TutorialHintModal.Create(_text, posOnCanvas, delegate()
		{			
			// Closing the hint reactivates the pointer.
			gameObject.SetActive(true);
		}));
	}


	public void Update()
	{
		if (_animator.GetCurrentAnimatorStateInfo(0).IsName("End"))
		{
			gameObject.SetActive(false);
		}
	}

}
