/*
 * Checks how an AchieveObject walks through a two-tier achievement: tiers at 5 and 10, the first
 * always taken. With a count of 7, the first tier is claimable and is shown as 5 of 5. After
 * OpenReward it is no longer claimable, and the display moves on to 7 of 10 with a bar length of
 * 0.4. With a count of 12 and both tiers taken, one claim leaves nothing more to claim,
 * TestCurrent is saved as 1, and GotRewardNum reaches 2.
 */
using UnityEngine;
using Xunit;

public class AchieveObjectTests
{
    static AchievementManager.Achievements Tiers(int state, bool secondTaken) => new AchievementManager.Achievements
    {
        AchieveType = "Test", CurrentState = state,
        Achievment = new[]
        {
            new AchievementManager.AchievementInfo { Condition = 5, IsTaken = true },
            new AchievementManager.AchievementInfo { Condition = 10, IsTaken = secondTaken }
        }
    };

    [Fact]
    public void ATakenTierIsClaimedOnceAndTheCursorStopsAtTheLastTier()
    {
        using var play = new Play();
        var achieve = ScriptableObject.CreateInstance<AchieveObject>();
        achieve.Achieve = Tiers(7, false);
        Assert.True(achieve.CanGetReward);
        Assert.Equal((5, 5), (achieve.CurrentState, achieve.CurrentTarget));
        achieve.OpenReward();
        Assert.False(achieve.CanGetReward);
        Assert.Equal((7, 10, 0.4f), (achieve.CurrentState, achieve.CurrentTarget, achieve.CurrentLineLen));

        achieve.Achieve = Tiers(12, true);
        Assert.True(achieve.CanGetReward);
        achieve.OpenReward();
        Assert.False(achieve.CanGetReward);
        Assert.Equal((1, 2), (PlayerPrefs.GetInt("TestCurrent"), achieve.GotRewardNum));
    }
}
