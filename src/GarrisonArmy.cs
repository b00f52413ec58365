/*
 * A defending army created for an explorable place. It reports the place's hex as its own and does
 * not guard a field. When its reward is taken, it passes the reward to the place, which adds loot
 * and marks itself explored.
 */
using System.Collections.Generic;

public class GarrisonArmy : ArmyController
{
    private ExplorablePlaceController _garrisonedPlace;
    private HexagonController _garrisonedHex;

    public static GarrisonArmy Create(List<UnitStats> units, ExplorablePlaceController place, PlayerController owner)
    {
        GarrisonArmy army = UnityHelper.CreatePrefab("worldMap/armies/garrisonArmyPrefab").GetComponent<GarrisonArmy>();
        army._garrisonedHex = place.Hex;
        army._garrisonedPlace = place;
        army.SetOwner(owner);
        army.SetUnits(units);
        return army;
    }

    public override HexagonController Hex
    {
        get {
            return _garrisonedHex;
        }
    }

    protected override void GuardField()
    {
        // do not guard field
    }

    public override Reward GetReward()
    {
        Reward reward = base.GetReward();
        _garrisonedPlace.GetReward(reward);
        return reward;
    }
}
