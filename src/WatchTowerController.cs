/*
 * An owned place whose flag sits 0.8 higher, with visibility and domain reach both 6.
 */
using UnityEngine;

public class WatchTowerController : OwnedPlaceController
{
  public override float AdditionalFlagHeight()
  {
    return 0.8f;
  }

  public override int GetVisibleDistance()
  {
    return(6);
  }

  public override int GetDomainDistance()
  {
    return(6);
  }
}
