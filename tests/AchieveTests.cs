/*
 * Plays one shot with the Destroyer count saved at 9 beforehand, so the destroyed block raises it
 * to 10. The test checks that the AchieveGot sound plays and the Beauty popup appears. It then
 * opens the achievements list through PauseButton and Rate, and expects the Destroyer row to show
 * 10/10 with a reward of x10 and its glow on. Claiming pays 10 coins once and moves the row to
 * 10/100.
 */
using UnityEngine;
using Xunit;

public class AchieveTests
{
    [Fact]
    public void AReachedTierShowsAndIsClaimedOnceThroughTheRewardPopup()
    {
        using var play = new Play();
        Play.SaveBoard(5, 1, (2, 3, ObjectType.ENEMY, 1), (1, 0, ObjectType.ENEMY, 50));
        PlayerPrefs.SetInt(AchievmentType.Destroyer, 9);
        PlayerPrefs.Save();
        play.Launch(seconds: 3);
        play.Shoot();
        play.Wait(4);
        Assert.Contains("sound AchieveGot", play.Lines);
        Assert.True(GameObject.Find("Beauty") != null);

        play.Wait(8);
        play.Click("PauseButton");
        play.Wait(1.5f);
        play.Click("Rate");
        play.Wait(1.5f);
        var row = GameObject.Find(AchievmentType.Destroyer).GetComponent<Achieve>();
        Assert.Equal(("10/10", "x10"), (row.TextAmount.text, row.TextRewardCount.text));
        Assert.True(row.Glow.activeSelf);

        play.Click("Claim" + AchievmentType.Destroyer);
        // The second click checks that a claimed tier cannot pay again: the coins stay at 10.
        play.Click("Claim" + AchievmentType.Destroyer);
        play.Wait(3);
        Assert.Equal(10, SuperManager.Instance.ScoreManager.Coins);
        Assert.Equal("10/100", row.TextAmount.text);
        Assert.False(row.Glow.activeSelf);
    }
}
