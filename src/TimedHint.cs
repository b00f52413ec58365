/*
 * Shows a text hint through an Animator and hides it once it has stayed shown for over a second
 * since the last SetText.
 */
using UnityEngine;

public class TimedHint : MonoBehaviour
{
    private Animator _animator;
    private TextFitter _fitter;
    private float _interval = 1f;
    private float _startTime;
    private bool _initialized;

    void Start()
    {
        _animator = GetComponent<Animator>();
        _fitter = GetComponent<TextFitter>();
        _initialized = true;
    }

    public void SetText(string text)
    {
        // Calls made before Start has run are dropped.
        if (_initialized == false)
        {
            return;
        }

        _fitter.ChangeText(text);

        if (_animator.GetCurrentAnimatorStateInfo(0).IsName("Hidden"))
        {
            _animator.SetTrigger("Show");
        }

        // Each call restarts the one second timer, so repeated changes keep the hint visible.
        _startTime = Time.time;

    }

    public void Update()
    {
        if (_animator.GetCurrentAnimatorStateInfo(0).IsName("Shown") && _startTime + _interval < Time.time)
        {
            _animator.SetTrigger("Hide");
        }
    }
}
