/// <summary>
/// The states an IAction reports through GetState while it runs.
/// </summary>
public enum ActionState {
	InProgress,
	Finished,
	Failed,
	Running
}
