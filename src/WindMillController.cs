using UnityEngine;

public class WindMillController : OwnedPlaceController
{
  /// <summary>
  /// Change for land fertility.
  /// </summary>
  private float _goldIncomeMultiplier = 0.15f;

  /// <summary>
  /// Returns 15% increment if gold income is requested
  /// </summary>
  /// <returns>The income increment.</returns>
  /// <param name="type">Type.</param>
  public override float TownIncomeIncrement(ResourceType type)
  {
    // Returns a fraction of town income, 0.15 meaning 15%, not a flat amount.
    if (type == ResourceType.GOLD)
    {
      return(_goldIncomeMultiplier);
    }

    return(base.TownIncomeIncrement(type));
  }

  /// <summary>
  /// Sets the new owner
  /// </summary>
  /// <param name="player">Player.</param>
  public override void SetOwner(PlayerController player)
  {
    // Income is measured on the new owner before and after, so the news reports just what this
    // windmill adds.
    int oldGold = player.IncomeCities(ResourceType.GOLD);

    base.SetOwner(player);

    int newGold = player.IncomeCities(ResourceType.GOLD);

    player.AddIncomeNews(ResourceType.GOLD, newGold - oldGold, true);
  }
}
