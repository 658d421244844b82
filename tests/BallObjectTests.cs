/*
 * A Hunter BallObject with two upgrade steps, 10 then 6, can upgrade only until it reaches 6,
 * after which CanUpgrade is false. Its drop chance is the chance of the highest DropChance level
 * reached: 0 at level 9, and 1 at level 10 and above. Drop succeeds exactly when that chance is 1,
 * putting 0 or 1 in its out value.
 */
using UnityEngine;
using Xunit;

public class BallObjectTests
{
    [Fact]
    public void UpgradesStopAtTheLastStepAndTheDropChanceIsTheLastReachedLevels()
    {
        using var play = new Play();
        var ball = Build.Set(ScriptableObject.CreateInstance<BallObject>(), new
        {
            Type = BallType.Type.HUNTER, every = new[] { 10, 6 },
            DropChance = new[] { new BallObject.Dropping { level = 0, chance = 0 }, new BallObject.Dropping { level = 10, chance = 1 } }
        });
        Assert.True(ball.CanUpgrade);
        ball.Upgrade();
        ball.Upgrade();
        Assert.Equal((false, 6), (ball.CanUpgrade, ball.Every));
        Assert.Equal((0f, 1f, 1f), (ball.GetCurrentChance(9), ball.GetCurrentChance(10), ball.GetCurrentChance(50)));
        Assert.False(ball.Drop(9, out var none));
        Assert.True(ball.Drop(10, out var one));
        Assert.Equal((0, 1), (none, one));
    }
}
