/*
 * A place each army can use once per round. The first army visit in a round runs OnVisitEffect and
 * marks the place used, later visits only post news to the owner, and NewRound clears the mark.
 */
using UnityEngine;

class UsablePlaceController : VisitablePlaceController
{
  private bool _usedThisTurn;

  /// <summary>
  /// PlaceInfo on the same object supplies the title used in news.
  /// </summary>
  protected PlaceInfo _info;

  public void Awake()
  {
    _info = GetComponent<PlaceInfo>();
  }

  public override bool OnVisit(OwnedObjectController visitor)
  {
    ArmyController v = visitor as ArmyController;

    // A visitor that is not an army gets no effect and false.
    if (v)
    {
      if (!_usedThisTurn)
      {
        OnVisitEffect(v);
        _usedThisTurn = true;

        return(true);
      }
      else
      {
        v.GetOwner().AddNews(_info._title + " 这回合已经使用过.", v.GetOwner());
      }
    }

    return(false);
  }

  public override void NewRound()
  {
    base.NewRound();

    this._usedThisTurn = false;
  }

  protected virtual void OnVisitEffect(ArmyController visitor)
  {
  }
}
