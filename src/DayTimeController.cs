/*
 * Switches the world between day and night by triggering one animator, which registers itself on
 * Awake. It also adds a night post-effect to the camera, or destroys it. The static methods read
 * the stored instance, so they need Awake to have run first.
 */
using UnityEngine;

public class DayTimeController : MonoBehaviour
{
    private Animator _animator;
    private static PostFX.Effect _postFx;
    private static DayTimeController _instance;

    private static DayTimeController GetInstance()
    {
        return _instance;
    }
    private static void SetInstance(DayTimeController instance)
    {
        _instance = instance;
    }

    public void Awake()
    {
        _animator = GetComponent<Animator>();
        SetInstance(this);
    }

    public static void SetNight()
    {
        // Resetting the opposite trigger first stops a pending Day trigger from firing after the
        // switch to night.
        GetInstance()._animator.ResetTrigger("Day");
        GetInstance()._animator.SetTrigger("Night");
        _postFx = CameraController.GetCamera().AddEffect<PostFX.NightEffect>();
    }

    public static void SetDay()
    {
        GetInstance()._animator.ResetTrigger("Night");
        GetInstance()._animator.SetTrigger("Day");
        if (_postFx)
        {
            _postFx.Destroy();
        }
    }

    public static bool IsNight()
    {
        AnimatorStateInfo info = GetInstance()._animator.GetCurrentAnimatorStateInfo(0);
        // The SetNight state also counts as night, so the check is already true while the change
        // is under way.
        return info.IsName("Night") || info.IsName("SetNight");
    }
}
