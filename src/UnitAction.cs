/// <summary>
/// An action one unit performs (an attack); it ends when the subclass says it is finished.
/// </summary>
public abstract class UnitAction : IAction {
	protected MovingUnitController _unit;

	public abstract void StartAction();

	public abstract bool IsFinished();

	public virtual void UpdateAction() {
	}

	public virtual void StopAction() {
	}

	public virtual ActionState GetState() {
		return IsFinished() ? ActionState.Finished : ActionState.InProgress;
	}
}
