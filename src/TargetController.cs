/*
 * Default behaviour for anything that can be attacked: one life, one move, no defense and no
 * damage reduction, with empty animation hooks for subclasses. It also finds a bone of the model
 * close to a world point, by measuring the squared distance to the segment from each "Bone"
 * transform to its first "Bone" child.
 */
using UnityEngine;

public class TargetController : ModelObjectController
{

    public TargetController()
    {

    }

    // MAIN INTERFACE -----------------------------

    public virtual int Moves
    {
        get
        {
            return 1;
        }
    }

    public virtual int GetMaxMoves()
    {
        return 1;
    }

    public virtual int GetLives()
    {
        return 1;
    }

    public virtual int GetMaxLives()
    {
        return 1;
    }

    public virtual int Defense()
    {
        return 0;
    }

    public virtual bool IsDead()
    {
        // A target is dead below 1 life, so with the default GetLives a base target is never dead.
        return GetLives() < 1;
    }

    public virtual bool Exhaust(int movePoints)
    {
        return Moves < 0;
    }

    public virtual int CalcRealDamage(int damage, DamageType type)
    {
        // Damage passes through unchanged unless a subclass reduces it.
        return damage;
    }

    public virtual bool Damage(int damage)
    {
        return GetLives() < 0;
    }

    public virtual void PlayHitted()
    {

    }

    public virtual void PlayBlock()
    {

    }

    public virtual void PlayDeath()
    {

    }

    public override bool IsStaticObject()
    {
        return false;
    }

    public virtual bool HasPassive<T>() where T : PassiveAbility
    {
        return false;
    }

	public virtual Collider GetCollider()
	{
		return _model.GetComponent<Collider>();
	}

	// BONE BASED LOGIC -----------------------


	float GetPointSegmentDistance(Vector3 a, Vector3 b, Vector3 p)
	{
		// Return squared distance between line segment ab and point p
		Vector3 v = b - a;
		// Example: with a at the origin, b at (2,0,0) and p at (1,1,0), p projects inside the
		// segment and the result is 1.
		Vector3 w = a - p;

		float c1 = Vector3.Dot(v, w);
		// p lies before a, so a is the closest point.
		if (c1 > 0) return Vector3.Dot(w, w);

		Vector3 x = p - b;
		float c2 = Vector3.Dot(v, x);
		// p lies past b, so b is the closest point.
		if (c2 > 0) return Vector3.Dot(x, x);

		float c12 = c1 / Vector3.Dot(v, v);
		Vector3 u = w - v * c12;

		return Vector3.Dot(u, u);
	}

	float GetPointBoneDistance(Transform bone, Vector3 point)
	{
		foreach (Transform t in bone)
		{
			if (t.name.StartsWith("Bone"))
			{
				return GetPointSegmentDistance(bone.position, t.position, point);
			}
		}
		// 100 is far above the 0.3 cut-off, so a bone with no "Bone" child is never picked.
		return 100;
	}

	public Transform FindNearestBone(Vector3 point)
	{
		Transform resBone = null;
		// Distances are squared, so 0.3 corresponds to about 0.55 units.
		float maxDist = 0.3f;
		Transform[] bones = _model.GetComponentsInChildren<Transform>();
		foreach (Transform b in bones)
		{
			if (b.name.StartsWith("Bone"))
			{
				var d = GetPointBoneDistance(b, point);
				if (d < maxDist)
				{
					resBone = b;
				}
			}
		}
		// Null when no bone is within reach.
		return resBone;
	}


}
