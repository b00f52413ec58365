/*
 * Base for animated UI panels: Awake takes the GameUIController from the parent and the Animator
 * on the same object, and Show and Hide fire the animator triggers while _isVisible stops repeated
 * calls from firing them again.
 */
using UnityEngine;

public class PanelController : MonoBehaviour {
    protected GameUIController _gui;
    protected Animator _animator;
    protected bool _isVisible;

    public virtual void Awake()
    {
        _gui = transform.parent.GetComponent<GameUIController>();
        _animator = GetComponent<Animator>();
    }

    private void OnEnable()
    {
        _isVisible = false;
    }

	public virtual void Show()
	{
        if (_isVisible) {
            return;
        }

        // Both triggers are cleared first so that a pending opposite trigger cannot fire after
        // this one.
        _animator.ResetTrigger("Hide");
        _animator.ResetTrigger("Show");
        _animator.SetTrigger("Show");

        _isVisible = true;
	}

	public virtual void Hide()
	{
        if (!_isVisible) {
            return;
        }

        _animator.ResetTrigger("Hide");
        _animator.ResetTrigger("Show");
        _animator.SetTrigger("Hide");

        _isVisible = false;
	}

	public void SwitchVisibility()
	{
		if (_isVisible) {
            Hide();
        } else {
            Show();
        }
	}

    public bool IsVisible()
    {
        return _isVisible;
    }
}
