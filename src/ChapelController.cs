/*
 * Visiting posts a healing message with the place title, plays a three-second heal effect on the
 * army and restores its units' lives.
 */
using UnityEngine;

class ChapelController : UsablePlaceController
{
    protected override void OnVisitEffect(ArmyController visitor)
    {
        PlayerController player = visitor.GetOwner();
        player.AddNews("All your units have been healed in " + _info._title, player);

        CreateEffect(visitor.transform, "heal", 3f);
        visitor.RefreshLives();
    }
}
