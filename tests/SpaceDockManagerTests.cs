/*
 * Drives the space dock through its buttons after seeding coins and SIZER part counts in
 * PlayerPrefs. OpenDock must run before any dock click: it stores the values, launches the scene,
 * pauses and opens the dock. The tests then check buying, upgrading, protecting and selecting a
 * drone, the two ways a purchase can fail, and the first game over leading through the tutorial
 * into the dock.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SpaceDockManagerTests
{
    static int Coins => SuperManager.Instance.ScoreManager.Coins;

    /// <summary>
    /// The prefs are saved before Launch so the game reads these amounts when it starts. The waits
    /// let the pause and dock pages finish opening before the next click.
    /// </summary>
    static Play OpenDock(int coins, int parts)
    {
        var play = new Play();
        PlayerPrefs.SetInt("coins", coins);
        PlayerPrefs.SetInt("SIZERamount", parts);
        PlayerPrefs.Save();
        play.Launch(Scenes.First, 7);
        play.Click("PauseButton");
        play.Wait(1.5f);
        play.Click("Dock");
        play.Wait(1.5f);
        return play;
    }

    [Fact]
    public void ADroneIsBoughtUpgradedProtectedAndSelectedAndTheGunTakesItAtItsNextReady()
    {
        using var play = OpenDock(1000, 3);
        var sizer = SkinContainer.Instance.GetBallByType(BallType.Type.SIZER);
        // One step right reaches the SIZER page, which is why the later Buy marks that ball as
        // bought.
        play.Click("RightArrow");
        play.Wait(1);
        play.Click("Buy");
        Assert.True(sizer.IsBought);
        // 1000 coins before buying, minus a price of 150, leaves 850.
        Assert.Equal(850, Coins);
        play.Click("Upgrade");
        // The upgrade costs 50 (850 → 800) and sets the drone's Every value to 8.
        Assert.Equal((8, 800), (sizer.Every, Coins));
        play.Click("AntiBlackHole");
        Assert.True(sizer.IsBonused);
        play.Click("Select");
        Assert.Equal(1, SkinContainer.Instance.GetCurrentDroneNum());
        Assert.Equal("Selected", GameObject.Find("Label").GetComponent<UnityEngine.UI.Text>().text);

        // Counts the MenuDroneIn sounds so far, so the checks below look only at sounds played
        // after leaving the dock.
        int droneIn = play.Lines.Count(l => l == "sound MenuDroneIn");
        play.Click("BackToMenu");
        play.Wait(0.2f);
        // The menu drone comes back once the dock's page has left.
        Assert.Equal(droneIn, play.Lines.Count(l => l == "sound MenuDroneIn"));
        // After 2 s in total away from the dock, exactly one more MenuDroneIn sound has played.
        play.Wait(1.8f);
        Assert.Equal(droneIn + 1, play.Lines.Count(l => l == "sound MenuDroneIn"));
        play.Click("Continue");
        play.Wait(2);
        play.Shoot();
        // The long wait covers the shot, so the gun is checked once it has become ready again.
        play.Wait(12);
        Assert.Same(sizer, SuperManager.Instance.Gun.Balls);
    }

    [Fact]
    public void BuyingWithoutThePartsFlashesAndWithoutTheCoinsOpensTheShop()
    {
        using var play = OpenDock(100, 1);
        play.Click("RightArrow");
        play.Wait(1);
        play.Click("Buy");
        play.Wait(0.1f);
        Assert.Equal(GameState.MenuState.DOCK, GameState.MenuStatus);
        // Lacking parts turns the Every text red; the red channel is compared to one decimal
        // place.
        Assert.Equal(Color.red.r, GameObject.Find("Every").GetComponent<UnityEngine.UI.Text>().color.r, 1);

        // With 3 parts the part check passes, but 100 coins are still too few, so the in-app
        // purchase popup opens and nothing is bought.
        PlayerPrefs.SetInt("SIZERamount", 3);
        play.Click("Buy");
        Assert.Equal(GameState.MenuState.INAPPOPUP, GameState.MenuStatus);
        Assert.False(SkinContainer.Instance.GetBallByType(BallType.Type.SIZER).IsBought);
    }

    [Fact]
    public void TheFirstGameOverLeadsThroughTheTutorialIntoTheDockWithTwoStarterDrones()
    {
        using var play = Play.ShotOn(12, 1, (7, 3, ObjectType.ENEMY, 90));
        play.Wait(6);
        play.Click("HideTutorWindow");
        play.Wait(1.5f);
        Assert.Equal(GameState.MenuState.DOCK, GameState.MenuStatus);
        Assert.True(SkinContainer.Instance.GetBallByType(BallType.Type.SIZERS).IsBought);
        Assert.True(SkinContainer.Instance.GetBallByType(BallType.Type.SIZERL).IsBought);
        // Select cannot be pressed while the tutorial holds the dock, and becomes pressable once
        // TutorOk is clicked.
        Assert.Null(ScreenText.Pressable("Select"));
        play.Click("TutorOk");
        play.Wait(1);
        Assert.NotNull(ScreenText.Pressable("Select"));
    }
}
