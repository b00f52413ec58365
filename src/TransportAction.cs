/*
 * A UI action that moves an army to a target hex after a delay. With no delay, it moves the army
 * inside the constructor; otherwise UpdateAction adds up frame time until the delay has passed.
 * Transport merges the army into a friendly army that can absorb it. It raises a move event onto
 * an enemy or empty hex, and moves a human player's camera onto an empty one. It then finishes, so
 * it runs once.
 */
using UnityEngine;

public class TransportAction : IAction
{
    private WorldUIController _ui;
    private MovingUnitController _unit;
    private HexagonController _target;
    private ActionState _state;
    private float _delay;
    private float _time;

    public TransportAction(WorldUIController ui, MovingUnitController unit, HexagonController target, float delay = 0f)
    {
        _ui = ui;
        _unit = unit;
        _delay = delay;
        _target = target;
        
        _state = ActionState.InProgress;
        _time = 0f;
        if (_delay <= 0f)
        {
            Transport();
        }
    }

    public virtual void StartAction()
    {
    }

    public virtual void StopAction()
    {
        _state = ActionState.Finished;
    }

    public virtual bool IsFinished()
    {
        return _state == ActionState.Finished;
    }

    public virtual ActionState GetState()
    {
        return _state;
    }

    public virtual void UpdateAction()
    {
        if (_state == ActionState.Finished)
        {
            return;
        }
        _time += Time.deltaTime;
        // Strictly greater than, so with 1.1 it fires on the first frame past 1.1 seconds.
        if (_time > _delay)
        {
            Transport();
        }
    }

    private void Transport()
    {
        ArmyController army = _unit as ArmyController;
        ArmyController targetArmy = _target.OccupiedBy as ArmyController;
        if (targetArmy)
        {
            if (targetArmy.GetOwner() == army.GetOwner())
            {
                // If the friendly army can't absorb the mover, nothing moves, but the action still
                // finishes.
                if (targetArmy.CanAbsorb(army))
                {
                    targetArmy.AbsorbArmy(army);
                }
            } else
            {
                // Moving onto an enemy raises the move event but doesn't move the camera.
                EventController.OnUnitMoved(_unit, _target, true);
            }
        } else
        {
            EventController.OnUnitMoved(_unit, _target, true);
            if (army.GetOwner().IsHuman())
            {
                CameraController.GetCamera().Move(_target.transform.position);
            }
        }

        _state = ActionState.Finished;
    }
}
