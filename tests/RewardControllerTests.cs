/*
 * The coin sprite is picked from an amount, and a reward is asked for that the list does not hold.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RewardControllerTests
{
    [Fact]
    public void TheCoinSpriteGrowsWithTheAmountUpToTheLast()
    {
        using var play = new Play();
        var sprites = Enumerable.Range(0, 5).Select(i => Build.Sprite("coins" + i)).ToArray();
        // A RewardController with five sprites, a maximum of 100 and no rewards.
        var rewards = Build.Add<RewardController>(new GameObject("Rewards"), new { CointSprites = sprites, MaxCoinsSpriteCount = 100, Rewards = new RewardController.Reward[0] });
        // Worked cases: -5 and 19 give sprite 0, 50 gives sprite 2, and 100 and 400 both give the
        // last sprite, 4.
        Assert.Equal(new[] { 0, 0, 2, 4, 4 }, new[] { -5, 19, 50, 100, 400 }.Select(n => System.Array.IndexOf(sprites, rewards.GetCoinsSprite(n))));
        Assert.Equal(RewardController.CellType.NONE, rewards.GetPreloadedReward(3).Object);
        // Asking for reward 3 of an empty list returns NONE and logs an error.
        Assert.Contains("Reward in RewardController doesn't exist!", Player.Errors);
    }
}
