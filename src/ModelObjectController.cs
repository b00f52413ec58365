/*
 * Holds an object's visual model as a child transform and caches its Animator. Setting a new model
 * destroys the old one but keeps its local rotation. The string overload loads a prefab from a
 * path built from faction and type. TurnToDirection spins the model about the vertical axis, and
 * the overload taking a GameObject makes the model face that object.
 */
using System;
using UnityEngine;

public class ModelObjectController : OwnedObjectController
{
	// Model object
	protected GameObject _model;
	protected Animator _animator;

	public ModelObjectController() : base()
	{
	}

	public Animator Animator
	{
		get { return _animator; }
	}

	public void SetModel(GameObject model)
	{
		// No turn is the fallback when no previous model existed; facing only carries over on
		// replacement.
		Quaternion oldRotation = Quaternion.identity;
		if (_model)
		{
			oldRotation = _model.transform.localRotation;
			GameObject.Destroy(_model);
		}

		_model = model;
		model.transform.parent = this.transform;
		_model.transform.localPosition = new Vector3(0, 0, 0);
		_model.transform.localRotation = oldRotation;

		_animator = _model.GetComponent<Animator>();
	}

	public void SetModel(string faction, string type)
	{
		if (type.StartsWith("random"))
		{
			faction = "random";
		}

		// A type starting with "random" loads from the random folder: faction "x" with type
		// "randomY" gives "units/random/randomYModel".
		string path = "units/" + faction + "/" + type + "Model";
		SetModel(UnityHelper.CreatePrefab(path, transform).gameObject);
	}

	public void TurnToDirection(GameObject target)
	{
		TurnToDirection(transform.position - target.transform.position);
	}

	public virtual void TurnToDirection(Vector3 direction)
	{
		// If no model, just return
		if (_model == null)
		{
			return;
		}

		// Dropping y keeps the turn horizontal, and LookRotation then points the model along the
		// negated vector.
		direction = Vector3.Normalize(new Vector3(direction.x, 0, direction.z));
		_model.transform.localRotation = Quaternion.LookRotation(-direction, Vector3.up);
	}
}
