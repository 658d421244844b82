/*
 * The tests check the first row of a new game, one full turn with its sounds, score and level,
 * drags that must or must not fire, speeding up by holding a finger, and the reward for clearing
 * the board.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameControllerTests
{
    /// <summary>
    /// Every non-null object in the row, across all columns.
    /// </summary>
    static FieldObject[] Row(int row) => Enumerable.Range(0, Field.Cols).Select(c => Play.At(row, c)).Where(o => o != null).ToArray();

    [Fact]
    public void NewGameShowsTheFirstRowWithOneDroneAndScoreOne()
    {
        using var play = new Play().Launch();
        var row = Row(1);
        // A new game's first row holds exactly one add bonus and at least one enemy, every enemy
        // at count 1.
        Assert.Single(row, o => o.Type == ObjectType.BONUS_ADD);
        Assert.Contains(row, o => o.Type == ObjectType.ENEMY);
        Assert.All(row.Where(o => o is Enemy), o => Assert.Equal(1, o.Count));
        Assert.Equal(2, GameState.Level);
        var gui = SuperManager.Instance.GUIManager;
        // The score, coins and drone count read 1, 0 and 1.
        Assert.Equal(("1", "0", "1"), (gui.ScoreText.text, gui.CoinText.text, GameObject.Find("BallsAmount").GetComponent<TextMesh>().text));
    }

    [Fact]
    public void ATurnLaunchesEachDroneHitsMovesTheRowsAndRaisesTheLevel()
    {
        using var play = new Play();
        Play.SaveBoard(5, 3, (2, 3, ObjectType.ENEMY, 9), (4, 3, ObjectType.BONUS_ADD, 1), (1, 0, ObjectType.ENEMY, 5));
        play.Launch(seconds: 3);
        // A slight drag to the left, fired with 3 drones.
        play.Shoot(-3);
        play.Wait(0.5f);
        // While the drones fly, the state is WAIT.
        Assert.Equal(GameState.State.WAIT, GameState.Status);
        play.Wait(12);

        // One launch sound per drone: the add bonus picked up in the turn is not launched.
        Assert.Equal(3, play.Lines.Count(l => l == "sound GunLaunch"));
        Assert.True(play.Lines.Count(l => l == "sound EnemyHit") >= 3);
        Assert.Equal(ObjectType.ENEMY, Play.At(3, 3).Type);
        // The 9-count enemy moved down one row and took at least 3 hits.
        Assert.True(Play.At(3, 3).Count <= 6);
        Assert.Equal((6, GameState.State.READY), (GameState.Level, GameState.Status));
        Assert.Equal("5", SuperManager.Instance.GUIManager.ScoreText.text);
        // The 3 drones plus the one from the add bonus make 4.
        Assert.Equal(4, SuperManager.Instance.Gun.BallsCount);
        // After the turn the gun is no longer at x 0.
        Assert.NotEqual(0f, SuperManager.Instance.Gun.transform.position.x);
    }

    [Fact]
    public void AReleaseWithoutADownwardDragFiresNothing()
    {
        using var play = new Play().Launch();
        // An upward drag leaves the game READY and fires nothing.
        play.Shoot(0, 100);
        play.Wait(1);
        Assert.Equal(GameState.State.READY, GameState.Status);
        Assert.DoesNotContain("sound GunLaunch", play.Lines);

        play.Shoot(-160, 0);
        // A short drag after that sideways one aims by its own angles only.
        Player.TouchDown(new Vector2(360, 300));
        Player.TouchMove(new Vector2(440, 100));
        play.Wait(0.1f);
        Player.TouchUp();
        play.Wait(0.1f);
        // The drag went 80 to the right, and the drone flies to the left, away from the drag's
        // side.
        Assert.True(Object.FindObjectOfType<Ball>().GetComponent<Rigidbody2D>().velocity.x < -1);
    }

    [Fact]
    public void HoldingTheFingerWhileDronesFlyDoublesTheSpeed()
    {
        using var play = new Play().Launch();
        play.Shoot();
        play.Wait(0.3f);
        Player.TouchDown(new Vector2(100, 100));
        // The speed doubles while the finger is down and returns to 1 on release.
        Assert.Equal(2, Time.timeScale);
        Player.TouchUp();
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void ClearingTheBoardGivesItsRewardBannerAndCleanerCount()
    {
        using var play = Play.ShotOn(5, 1, (2, 3, ObjectType.ENEMY, 1));
        play.Wait(2);
        Assert.Contains("sound RewardClearField", play.Lines);
        // Clearing the board adds 25 coins and one Cleaner step.
        Assert.Equal(25, SuperManager.Instance.ScoreManager.Coins);
        Assert.Equal(1, AchievementManager.GetAchieveState(AchievmentType.Cleaner).CurrentState);
        // The banner ends near the horizontal centre.
        Assert.True(Mathf.Abs(GameObject.Find("FieldEmptyBanner").transform.position.x) < 1);
    }
}
