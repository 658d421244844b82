/*
 * The tests check that a finished turn is saved and restored on relaunch, how the checkpoint is
 * kept, and the keys single cells are stored under.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GamePorgressSaverTests
{
    /// <summary>
    /// Renders all 8 rows by 7 columns in row order, as "type:count" or "." for an empty cell.
    /// </summary>
    static string Board() => string.Join(" ", Enumerable.Range(0, 8).SelectMany(r => Enumerable.Range(0, 7).Select(c =>
    {
        var o = Play.At(r, c);
        return o == null ? "." : o.Type + ":" + o.Count;
    })));

    [Fact]
    public void AGameInProgressIsRestoredOnTheNextLaunch()
    {
        using var play = new Play().Launch();
        play.Shoot(-40);
        play.Wait(12);
        var saved = (GameState.Level, SuperManager.Instance.Gun.BallsCount, Board(), SuperManager.Instance.Gun.transform.position.x);
        // The saved state level matches the level in play once the turn is over.
        Assert.Equal(saved.Level, GamePorgressSaver.GetStateLevel());

        play.Relaunch(3);
        // Only the scenes after StartScene are checked, and none of them may be the intro video.
        Assert.DoesNotContain("scene 1_Video1", play.Lines.SkipWhile(l => l != "scene StartScene").Skip(1));
        Assert.Equal(saved, (GameState.Level, SuperManager.Instance.Gun.BallsCount, Board(), SuperManager.Instance.Gun.transform.position.x));
    }

    [Fact]
    public void ACheckpointIsKeptOnlyFromTheStoredLevelOnAndReadsOneWhenMissing()
    {
        using var play = new Play();
        // With no prefs, both checkpoint values read 1.
        Assert.Equal((1, 1), (GamePorgressSaver.LevelCheckpoint, GamePorgressSaver.BallsCheckpoint));
        GamePorgressSaver.SaveControlPoint(7, 20);
        // SaveControlPoint takes drones then level: level 20 with 7 drones.
        Assert.Equal((20, 7), (GamePorgressSaver.LevelCheckpoint, GamePorgressSaver.BallsCheckpoint));
        PlayerPrefs.SetInt("CURRENTLEVEL", 30);
        GamePorgressSaver.SaveControlPoint(9, 25);
        // With a stored level of 30, saving level 25 leaves the checkpoint at 20.
        Assert.Equal(20, GamePorgressSaver.LevelCheckpoint);
        GamePorgressSaver.DeleteControlPoint();
        Assert.Equal(1, GamePorgressSaver.LevelCheckpoint);
    }

    [Fact]
    public void CellsAreKeptUnderTheirColumnAndRowKeys()
    {
        using var play = new Play();
        GamePorgressSaver.SaveFieldCell(3, 2, ObjectType.BONUS_COIN, 1);
        // The key puts the column before the row.
        Assert.Equal((int)ObjectType.BONUS_COIN, PlayerPrefs.GetInt("CELL_TYPE3_2"));
        Assert.Equal(1, PlayerPrefs.GetInt("CELL_AMOUNT3_2"));
        // Reading with the column and row swapped reads a different, empty cell, giving 0 and 0.
        Assert.Equal((0, 0), (GamePorgressSaver.GetFieldCellType(2, 3), GamePorgressSaver.GetFieldCellAmount(2, 3)));
    }
}
