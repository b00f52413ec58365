using UnityEngine;

/// <summary>
/// A unit that walks the map (world army or battle unit): it keeps the path chosen for it and takes
/// one step at a time through MovingTo, driven by MoveAction.
/// </summary>
public class MovingUnitController : TargetController
{
	/// <summary>
	/// The path the unit is about to walk; index 0 is the hex it stands on.
	/// </summary>
	public Path SelectedPath { get; set; }

	/// <summary>
	/// A unit turns its model, so its model's turn is the one saved.
	/// </summary>
	protected override Quaternion Facing()
	{
		return _model ? _model.transform.localRotation : transform.localRotation;
	}

	public virtual Ability MainAttackAbility
	{
		get { return null; }
	}

	public virtual UnitStats.Movement GetMovementType()
	{
		return UnitStats.Movement.WALKING;
	}

	public void Cancel()
	{
		SelectedPath = null;
	}

	/// <summary>
	/// One step onto a neighbouring hex; true stops the walk there.
	/// </summary>
	public virtual bool MovingTo(HexagonController hexagon)
	{
		return SetField(hexagon.gameObject);
	}

	public virtual void OnStartMoving()
	{
		if (_animator)
		{
			_animator.SetBool("Walk", true);
		}
	}

	public virtual void OnEndMoving()
	{
		if (_animator)
		{
			_animator.SetBool("Walk", false);
		}
	}
}
