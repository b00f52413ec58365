/*
 * Moves onto the place reach OnVisit only for objects with an owned controller that currently has
 * an owner; all others get false.
 */
using UnityEngine;

public class VisitablePlaceController : PlaceController
{
  public virtual bool OnVisit(OwnedObjectController visitor)
  {
    return (false);
  }

  public override bool OnMovedOn(GameObjectController visitor)
  {
    OwnedObjectController owned = visitor.GetComponent<OwnedObjectController>();

    if (owned && owned.GetOwner())
    {
      return(OnVisit(owned));
    }

    return(false);
  }

  public virtual void NewRound()
  {
  }
}
