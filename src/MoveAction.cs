using UnityEngine;

/// <summary>
/// Walks a unit along a path whose index 0 is the hex it stands on, one hex per StepTime seconds.
/// Each step costs the move cost of the hex left and ends with MovingTo on the next hex. The walk
/// ends at the path's end (Finished), or earlier when moves run out, a step stops it or the action
/// is stopped (Failed). The hexes walked are then cut from the path.
/// </summary>
public class MoveAction : IAction {
	public const float StepTime = 0.2f;

	MovingUnitController _unit;
	Path _path;
	string _movementEffect;
	int _index;
	float _time;
	Vector3 _from;
	ActionState _state = ActionState.InProgress;

	public MoveAction(MovingUnitController unit, Path path, string movementEffect = "") {
		_unit = unit;
		_path = path;
		_movementEffect = movementEffect;
	}

	int StepCost() {
		BattleUnitController unit = _unit as BattleUnitController;
		return _path.Get(_index).MoveCost(unit ? unit.GetUnitStats() : null);
	}

	/// <summary>
	/// Whether the next step of the path can be paid for.
	/// </summary>
	public bool CanMove() {
		return _index + 1 < _path.GetLength() && _unit.Moves >= StepCost();
	}

	public void StartAction() {
		_unit.OnStartMoving();
		BeginStep();
	}

	void BeginStep() {
		if (!CanMove()) {
			Finish();
			return;
		}
		Vector3 to = _path.Get(_index + 1).GetPosition();
		_from = _unit.transform.position;
		_time = 0f;
		_unit.TurnToDirection(_from - to);
		if (_movementEffect != string.Empty) {
			FX.Effect.Create(_unit, _movementEffect, "effect");
		}
	}

	public void UpdateAction() {
		if (_state != ActionState.InProgress) {
			return;
		}
		HexagonController next = _path.Get(_index + 1);
		_time += Time.deltaTime;
		float t = Mathf.Min(_time / StepTime, 1f);
		_unit.transform.position = Vector3.Lerp(_from, next.GetPosition(), t);
		if (t < 1f) {
			return;
		}
		_unit.Exhaust(StepCost());
		bool stop = _unit.MovingTo(next);
		// A step handed elsewhere (a portal) leaves the unit where it was.
		if (_unit.Hex == next) {
			++_index;
		}
		if (stop || _state != ActionState.InProgress) {
			Finish();
		}
		else {
			BeginStep();
		}
	}

	void Finish() {
		if (_state != ActionState.InProgress) {
			return;
		}
		// Read from where the unit stands, since a step may stop the action from inside MovingTo.
		int at = Mathf.Max(_path._path.IndexOf(_unit.GetField()), 0);
		_state = at == _path.GetLength() - 1 ? ActionState.Finished : ActionState.Failed;
		if (_unit.Hex) {
			_unit.transform.position = _unit.Hex.GetPosition();
		}
		_path._path.RemoveRange(0, at);
		if (_path.GetLength() < 2 && _unit.SelectedPath == _path) {
			_unit.Cancel();
		}
		_unit.OnEndMoving();
	}

	public void StopAction() {
		Finish();
	}

	public bool IsFinished() {
		return _state != ActionState.InProgress;
	}

	public ActionState GetState() {
		return _state;
	}
}
