/*
 * Unlocking Cleaner once takes its first tier, saves Cleaner_1 as 1 and leaves one reward to get.
 * The second half saves the count back at 0 while the Current and Got keys still say that tier was
 * claimed. After a relaunch, that tier is no longer taken and is marked ToReset. Opening the
 * achievements list through Rate then clears both keys to 0.
 */
using UnityEngine;
using Xunit;

public class AchievementManagerTests
{
    [Fact]
    public void TiersAreTakenAsTheCountReachesThemAndDroppedWhenItFallsBelow()
    {
        using var play = new Play().Launch(Scenes.First, 5);
        AchievementManager.UnlockAchievment(AchievmentType.Cleaner);
        var cleaner = AchievementManager.GetAchieveState(AchievmentType.Cleaner);
        Assert.Equal((1, true, false), (cleaner.CurrentState, cleaner.Achievment[0].IsTaken, cleaner.Achievment[1].IsTaken));
        Assert.Equal(1, PlayerPrefs.GetInt("Cleaner_1"));
        Assert.Equal(1, GameState.RewardToGet);

        PlayerPrefs.SetInt(AchievmentType.Cleaner, 0);
        PlayerPrefs.SetInt("CleanerCurrent", 1);
        PlayerPrefs.SetInt("CleanerGot", 1);
        play.Relaunch(7);
        cleaner = AchievementManager.GetAchieveState(AchievmentType.Cleaner);
        Assert.Equal((false, true), (cleaner.Achievment[0].IsTaken, cleaner.Achievment[0].ToReset));
        play.Click("PauseButton");
        play.Wait(1.5f);
        play.Click("Rate");
        Assert.Equal((0, 0), (PlayerPrefs.GetInt("CleanerCurrent"), PlayerPrefs.GetInt("CleanerGot")));
    }
}
