/*
 * Each test launches with a saved streak and a last-reward time some days back. It then checks
 * whether the daily calendar opens, which day it marks, what its capsule gives and how the stored
 * streak changes.
 */
using System;
using UnityEngine;
using Xunit;

public class DailyRewardControllerTests
{
    /// <summary>
    /// The last-reward time is stored daysAgo days before now in UTC. The logo flag is set before
    /// the launch of the first scene.
    /// </summary>
    static Play LaunchAfter(int daysAgo, int streak)
    {
        var play = new Play();
        PlayerPrefs.SetInt("DAYSCOUNT", streak);
        PlayerPrefsUtility.SetDateTime("LASTREWARDEDTIME", DateTime.UtcNow.AddDays(-daysAgo));
        PlayerPrefsUtility.SetBool("LogoProcessed3");
        PlayerPrefs.Save();
        return play.Launch(Scenes.First, 4);
    }

    [Fact]
    public void TheDayAfterAClaimedDayTheCalendarOpensThereAndItsCapsuleGivesThatDaysReward()
    {
        using var play = LaunchAfter(1, 2);
        Assert.Equal(GameState.MenuState.DAILYREWRD, GameState.MenuStatus);
        // With a streak of 2, Day2 shows its first child and Day3 its second.
        Assert.True(GameObject.Find("Day2").transform.GetChild(0).gameObject.activeSelf);
        Assert.True(GameObject.Find("Day3").transform.GetChild(1).gameObject.activeSelf);

        play.Click("DailyCapsule");
        play.Wait(2);
        Assert.Equal(30, SuperManager.Instance.ScoreManager.Coins);
        // Claiming adds 30 coins and moves the streak from 2 to 3.
        Assert.Equal(3, PlayerPrefs.GetInt("DAYSCOUNT"));
        play.Click("BackToMenu");
        play.Wait(1);
        Assert.Equal((GameState.MenuState.GAMEPLAY, GameState.State.READY), (GameState.MenuStatus, GameState.Status));

        using var seventh = LaunchAfter(1, 6);
        Assert.True(GameObject.Find("Day7").transform.GetChild(1).gameObject.activeSelf);
        seventh.Click("DailyCapsule");
        seventh.Wait(2);
        // Claiming the seventh day sets the streak back to 0.
        Assert.Equal(0, PlayerPrefs.GetInt("DAYSCOUNT"));
    }

    [Fact]
    public void TheStreakStaysOnTheSameDayAndStartsAgainAfterAMissedDay()
    {
        using (var today = LaunchAfter(0, 2))
        {
            Assert.Equal(GameState.MenuState.GAMEPLAY, GameState.MenuStatus);
            // On the same day the calendar does not open and the streak stays at 2.
            Assert.Equal(2, PlayerPrefs.GetInt("DAYSCOUNT"));
        }
        using var missed = LaunchAfter(2, 5);
        Assert.Equal(GameState.MenuState.GAMEPLAY, GameState.MenuStatus);
        // After a missed day the calendar stays shut and the streak restarts at 1.
        Assert.Equal(1, PlayerPrefs.GetInt("DAYSCOUNT"));
        // The last-reward date is moved to today.
        Assert.Equal(DateTime.UtcNow.Date, PlayerPrefsUtility.GetDateTime("LASTREWARDEDTIME", DateTime.MinValue).Date);
    }
}
