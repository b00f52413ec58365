/*
 * Each use posts news to the owner, plays a shield effect on the army and refreshes the visiting
 * army's moves.
 */
using UnityEngine;

class WellController : UsablePlaceController
{
  protected override void OnVisitEffect(ArmyController visitor)
  {
    PlayerController owner = visitor.GetOwner();

    owner.AddNews("All your units have restored their movement in " + _info._title, owner);
    CreateEffect(visitor.transform, "shield", 3);

    visitor.RefreshMoves();
  }
}
