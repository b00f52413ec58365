/// <summary>
/// An action that is started, updated repeatedly and stopped, and that reports whether it finished
/// and its state.
/// </summary>
public interface IAction {

    void StartAction();
    void UpdateAction();
    void StopAction();
    bool IsFinished();
    ActionState GetState();
}
