/*
 * The capsule window is reached by defeating a boss through the BossControllerTests helpers, then
 * driven by clicking its buttons. Keys, drone parts and coins are checked after each step.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CapsulesWindowTests
{
    /// <summary>
    /// Total parts found so far, summed over every drone skin.
    /// </summary>
    static int Parts() => Enumerable.Range(0, SkinContainer.Instance.BallsCount()).Sum(i => SkinContainer.Instance.GetDrone(i).DroppedAmount);
    /// <summary>
    /// A window counts as shown when its InformationPanel is not hidden. GameObject.Find must find
    /// the name.
    /// </summary>
    static bool Shown(string window) => !GameObject.Find(window).GetComponent<InformationPanel>().IsHided;

    [Fact]
    public void CapsulesSpendTheKeysForTheirRewardsThenBlinkAndBackGoesOn()
    {
        using var play = BossControllerTests.BossArrives();
        BossControllerTests.Defeat(play);
        play.Click("Capsule0");
        play.Wait(1);
        // One capsule costs one key, and this one gave a drone part.
        Assert.Equal((2, 1, 0), (CapsulesWindow.Instance.KeysAmount, Parts(), SuperManager.Instance.ScoreManager.Coins));
        Assert.True(Shown("YourFirstDrone"));
        play.Click("Capsule1");
        play.Click("Capsule2");
        play.Wait(1);
        // Two more capsules use up the keys: one gives a second part and the other a coin.
        Assert.Equal((0, 2, 1), (CapsulesWindow.Instance.KeysAmount, Parts(), SuperManager.Instance.ScoreManager.Coins));

        play.Click("Capsule3");
        play.Wait(0.2f);
        Assert.Equal((0, 2), (CapsulesWindow.Instance.KeysAmount, Parts()));
        // Clicking a capsule with no keys changes nothing. The key text turns away from white.
        Assert.NotEqual(Color.white, CapsulesWindow.Instance.TextKeysAmount.color);

        play.Click("BuyKeys");
        play.Wait(1);
        // With no coins, buying keys opens the in-app popup.
        Assert.Equal(GameState.MenuState.INAPPOPUP, GameState.MenuStatus);
        play.Click("BackToMenu");
        play.Click("WatchForKeys");
        play.Wait(3);
        Assert.Contains("ad REWARDED_VIDEO played", play.Lines);
        // The rewarded video brings the keys back to 3.
        Assert.Equal(3, CapsulesWindow.Instance.KeysAmount);

        play.Click("BackToMenu");
        play.Wait(1);
        Assert.Equal((GameState.MenuState.GAMEPLAY, GameState.State.READY), (GameState.MenuStatus, GameState.Status));
    }

    [Fact]
    public void KeysAreBoughtWithCoinsAndADroneOnePartShortOffersTheLastPartForAVideo()
    {
        using var boss = BossControllerTests.BossArrives(() =>
        {
            // 100 coins and one part of every drone type are written before the launch.
            PlayerPrefs.SetInt("coins", 100);
            foreach (BallType.Type type in System.Enum.GetValues(typeof(BallType.Type))) PlayerPrefs.SetInt(type + "amount", 1);
        });
        BossControllerTests.Defeat(boss);
        boss.Click("BuyKeys");
        boss.Wait(2);
        // Three keys cost 25 coins here, taking the keys from 3 to 6 and the coins from 100 to 75.
        Assert.Equal((6, 75), (CapsulesWindow.Instance.KeysAmount, SuperManager.Instance.ScoreManager.Coins));

        boss.Click("Capsule0");
        boss.Wait(1);
        Assert.True(Shown("LastDetailReward"));
        // Exactly one drone must now have 2 parts, the one the capsule added to.
        var drone = Enumerable.Range(0, SkinContainer.Instance.BallsCount()).Select(SkinContainer.Instance.GetDrone).Single(d => d.DroppedAmount == 2);
        boss.Click("WatchForDetail");
        boss.Wait(2);
        // Watching the video gives that drone its third part and closes the window.
        Assert.Equal(3, drone.DroppedAmount);
        Assert.False(Shown("LastDetailReward"));
    }
}
