using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class CoreRulesTests
{
    [Fact]
    public void ClampChecksMaxFirst()
    {
        Assert.Equal(5, MathHelper.Clamp(9, 1, 5));
        Assert.Equal(1, MathHelper.Clamp(-3, 1, 5));
        Assert.Equal(3, MathHelper.Clamp(3, 1, 5));
        // With min above max, a value above max gives max.
        Assert.Equal(2, MathHelper.Clamp(7, 4, 2));
    }

    [Fact]
    public void MapSizeClassComesFromTheLargerSide()
    {
        Assert.Equal("M", new WorldMapSize(40, 20).getSize());
        Assert.Equal("S", new WorldMapSize(32, 32).getSize());
        Assert.Equal("XL", new WorldMapSize(10, 80).getSize());
        Assert.Equal("S", new WorldMapSize(81, 81).getSize());
        Assert.Equal(64, new WorldMapSize(WorldMapSize.Enum.L).getWidth());
    }

    [Fact]
    public void SelectionFlagContainsEveryBit()
    {
        Assert.True(SelectionFlag.AliveOrEmpty.Contains(SelectionFlag.EnemyUnit));
        Assert.False(SelectionFlag.PlayerOrEmpty.Contains(SelectionFlag.AliveUnit));
        Assert.True(SelectionFlag.EmptyField.Contains(SelectionFlag.UnitOrEmpty));
    }

    [Fact]
    public void TimerCallsBackAfterItsIntervalAndCancelSkipsIt()
    {
        int calls = 0;
        Timer timer = new Timer();
        timer.StartTimer(() => calls++, 0.2f);
        timer.Update();
        Assert.True(timer.IsActive());
        PlayerLoop.Step(5);
        timer.Update();
        Assert.Equal(1, calls);
        Assert.Equal(1f, timer.GetProgress());

        timer.StartTimer(() => calls++, 0.2f);
        timer.Cancel();
        PlayerLoop.Step(5);
        timer.Update();
        Assert.Equal(1, calls);
    }
}
