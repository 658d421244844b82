/*
 * Checks that drawing a drone reward picks each ball in proportion to the chance in its single
 * drop entry, so a ball with zero weight never comes up.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SkinContainerTests
{
    /// <summary>
    /// Builds a ball whose only drop entry has level 0 and the given chance, which the draw uses as
    /// its weight.
    /// </summary>
    static BallObject Weighted(float chance) => Build.Set(ScriptableObject.CreateInstance<BallObject>(), new
    {
        DropChance = new[] { new BallObject.Dropping { level = 0, chance = chance } }
    });

    [Fact]
    public void TheRewardedDroneIsDrawnByItsWeight()
    {
        using var play = new Play();
        var skins = Build.Add<SkinContainer>(new GameObject("Skins"), new { balls = new[] { Weighted(1), Weighted(0), Weighted(3) } });
        var drawn = Enumerable.Range(0, 4000).Select(_ => skins.GetBallsReward(1).Ball).ToArray();
        Assert.DoesNotContain(skins.GetDrone(1), drawn);
        // The weights total 1 + 0 + 3 = 4, so drone 0 should come up about 4000 / 4 = 1000 times;
        // the window allows ±150.
        Assert.InRange(drawn.Count(b => b == skins.GetDrone(0)), 850, 1150);
        Assert.Equal(1, skins.GetBallsReward(1).count);
    }
}
