/*
 * Each test saves a board, launches it and fires every drone straight up column 3 with
 * Play.ShotOn. It then runs the player loop and checks the board cells, the drone count, the
 * level, the coins and the sound lines the player printed. Row 7 is nearest the gun, so the drones
 * reach higher rows after lower ones.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The board's bonuses, each touched by drones shot straight up column 3.</summary>
public class BonusTests
{
    /// <summary>
    /// Level 5 is always used. The cells given are joined by a 50-count enemy at row 1, column 0,
    /// outside column 3.
    /// </summary>
    static Play ShootUp(int drones, params (int row, int col, ObjectType type, int count)[] cells) =>
        Play.ShotOn(5, drones, cells.Append((1, 0, ObjectType.ENEMY, 50)).ToArray());

    [Fact]
    public void CoinLasersAddBombAndLineUpDoTheirWork()
    {
        // Going up column 3, the drones meet a coin (row 7), a horizontal laser (6), a vertical
        // laser (5), a line-up (4), an add (3) and a bomb (2), then a 2-count enemy at row 1. The
        // enemies beside the lasers and the bomb sit outside column 3.
        using var play = ShootUp(3, (7, 3, ObjectType.BONUS_COIN, 1), (6, 3, ObjectType.BONUS_HORIZONTAL, 1), (6, 0, ObjectType.ENEMY, 9),
            (6, 6, ObjectType.ENEMY, 9), (5, 3, ObjectType.BONUS_VERTICAL, 1), (4, 3, ObjectType.BONUS_LINEUP, 1), (3, 3, ObjectType.BONUS_ADD, 1), (2, 3, ObjectType.BONUS_BOMB, 1),
            (2, 2, ObjectType.ENEMY, 5), (2, 4, ObjectType.ENEMY, 5), (1, 3, ObjectType.ENEMY, 2));
        play.Wait(15);
        Assert.Equal(1, SuperManager.Instance.ScoreManager.Coins);
        // The 9-count enemies flanking the horizontal laser are expected to end at 3.
        Assert.Equal((3, 3), (Play.At(5, 0).Count, Play.At(5, 6).Count));
        Assert.Equal((2, 2), (Play.At(1, 2).Count, Play.At(1, 4).Count));
        Assert.Null(Play.At(0, 3));
        // The drone count goes from 3 to 4, one more from the add bonus.
        Assert.Equal((5, 4), (GameState.Level, SuperManager.Instance.Gun.BallsCount));
        // The laser sound lines are halved before the check, so eight of them are expected.
        Assert.Equal(4, play.Lines.Count(l => l == "sound BonusLazer") / 2);
    }

    [Fact]
    public void ABombLeftAloneForATurnExplodesOnceWhenHitOnItsLastTurn()
    {
        // With 8 drones, the 8-count enemy at row 6 stands between the gun and the bomb on the
        // first shot. The two 50-count enemies flank the bomb outside column 3.
        using var play = ShootUp(8, (4, 3, ObjectType.BONUS_BOMB, 1), (4, 2, ObjectType.ENEMY, 50), (4, 4, ObjectType.ENEMY, 50), (6, 3, ObjectType.ENEMY, 8));
        play.Wait(8);
        // After one turn the bomb is still there, one row lower.
        Assert.Equal(ObjectType.BONUS_BOMB, Play.At(5, 3).Type);
        play.Shoot();
        play.Wait(8);
        // Both flanking enemies, now two rows lower, end at 42: 50 less 8, taken from one
        // explosion.
        Assert.Equal((42, 42), (Play.At(6, 2).Count, Play.At(6, 4).Count));
    }

    [Fact]
    public void TheBlackHoleSwallowsDronesButNotThoseThatResistIt()
    {
        using (var play = ShootUp(2, (5, 3, ObjectType.BONUS_BLACKHOLE, 1), (2, 3, ObjectType.ENEMY, 9)))
        {
            // The black hole's sound line must appear within the first one and a half seconds.
            play.Wait(1.5f);
            Assert.Contains("sound BonusBlackHole", play.Lines);
            play.Wait(10);
            // The 9-count enemy moved down one row untouched, and the drone count stays at 2.
            Assert.Equal((9, 2), (Play.At(3, 3).Count, SuperManager.Instance.Gun.BallsCount));
        }
        using var resisting = new Play();
        // This pref is set after the new Play points PlayerPrefs at its own folder. SaveBoard then
        // writes it out with the board, before the launch reads it.
        PlayerPrefs.SetInt(BallType.Type.STANDART + "Bonused", 1);
        Play.SaveBoard(5, 2, (5, 3, ObjectType.BONUS_BLACKHOLE, 1), (2, 3, ObjectType.ENEMY, 9), (1, 0, ObjectType.ENEMY, 50));
        resisting.Launch(seconds: 3);
        resisting.Shoot();
        resisting.Wait(12);
        // Here both drones reach the enemy: 9 less 2 is 7.
        Assert.Equal(7, Play.At(3, 3).Count);
    }

    [Fact]
    public void TheCollectorGathersTheDronesThenReleasesOneCarryingTheirCount()
    {
        using var play = ShootUp(3, (5, 3, ObjectType.BONUS_COLLECTOR, 1), (2, 3, ObjectType.ENEMY, 20));
        play.Wait(1.2f);
        // After 1.2 seconds all 3 drones have been gathered, one collector sound each, and none
        // has reached the enemy yet.
        Assert.Equal(3, play.Lines.Count(l => l == "sound BonusCollector"));
        Assert.Equal(20, Play.At(2, 3).Count);
        play.Wait(15);
        Assert.True(Play.At(3, 3).Count <= 17);
        // The enemy's losses must come in multiples of 3, as from the one released drone carrying
        // the count of three. For example, one hit leaves 17.
        Assert.Equal(0, (20 - Play.At(3, 3).Count) % 3);
        Assert.Equal(GameState.State.READY, GameState.Status);
    }

    [Fact]
    public void TheRandomizerSendsDronesOffAndTheBottomBorderHoldsForItsTime()
    {
        using var play = ShootUp(1, (6, 3, ObjectType.BONUS_DOWNSIDE, 1), (4, 3, ObjectType.BONUS_RANDOMAIZER, 1));
        play.Wait(1.2f);
        Assert.Contains("sound BonusDownBorderOn", play.Lines);
        Assert.Contains("sound BonusRandom", play.Lines);
        // Once the drone passes the randomizer, it is no longer flying straight up.
        Assert.NotEqual(0, Object.FindObjectOfType<Ball>().GetComponent<Rigidbody2D>().velocity.x);
        play.Wait(6);
        // After six more seconds the drone is still on the field while the bottom border is on.
        Assert.NotNull(Object.FindObjectOfType<Ball>());
        play.Wait(8);
        Assert.Contains("sound BonusDownBorderOff", play.Lines);
        Assert.Equal(GameState.State.READY, GameState.Status);
    }
}
