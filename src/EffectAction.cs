/*
 * Plays a one-shot visual effect prefab and serves as a UI action. Create spawns the prefab.
 * OnEvent passes the animation's "Action" event on to the callback. The action reports finished
 * once the animator reaches its "End" state, and StopAction then destroys it.
 */
using UnityEngine;

public class EffectAction : MonoBehaviour, IAction
{
    public static EffectAction Create(string name, Transform parent, GameUIController.EventHandler actionCallback = null)
    {
        var obj = UnityHelper.CreatePrefab("fx/" + name + "/effectPrefab", parent);
        // Placed at the parent's position as well as being parented to it.
        obj.transform.position = parent.position;
        var effect = obj.AddComponent<EffectAction>();
        effect._animator = obj.GetComponent<Animator>();
        effect._onActionCallback = actionCallback;

        return effect;
    }

    public virtual void StartAction()
    {

    }

    public void OnEvent(string name)
    {
        // Other event names are ignored, and each "Action" event fires the callback again.
        if (_onActionCallback != null && name == "Action")
        {
            _onActionCallback();
        }
    }

    public virtual void UpdateAction()
    {
    }
        
    public virtual void StopAction()
    {
        Destroy(gameObject);
    }

    public virtual bool IsFinished()
    {
        // Only the base animator layer is checked.
        return _animator.GetCurrentAnimatorStateInfo(0).IsName("End");
    }

    public virtual ActionState GetState()
    {
        return IsFinished() ? ActionState.Finished : ActionState.Running;
    }

    GameUIController.EventHandler _onActionCallback;
    Animator _animator;
}
