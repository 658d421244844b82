/*
 * A helper brings a saved game up to the boss level, and other tests reuse it. The tests check the
 * boss's parts, its sounds and the rewards for defeating it, and the rule that picks a boss for a
 * given level.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BossControllerTests
{
    /// <summary>A game one turn before the boss level, the boss brought in by that turn.</summary>
    internal static Play BossArrives(System.Action prefs = null)
    {
        var play = new Play();
        // Level 4 with 40 drones and one 90-count enemy in a corner.
        Play.SaveBoard(4, 40, (1, 0, ObjectType.ENEMY, 90));
        // The callback runs before PlayerPrefs.Save, so whatever it writes is in the saved prefs
        // the launch reads.
        prefs?.Invoke();
        PlayerPrefs.Save();
        play.Launch(seconds: 3);
        play.Shoot(-40);
        play.Wait(25);
        return play;
    }

    internal static void Defeat(Play play)
    {
        // Each part is hit by its own remaining Count.
        foreach (var part in Object.FindObjectsOfType<Boss>()) part.Hit(part.Count);
        play.Wait(4);
    }

    [Fact]
    public void TheBossComesWithItsPartsAndMusicAndIsDefeatedWhenEveryPartIsDown()
    {
        using var play = BossArrives();
        Assert.Contains("sound BossTheme", play.Lines);
        Assert.True(Spawner.Instance.BossOnField);
        // Four parts are expected, with counts 4, 4, 4 and 5.
        Assert.Equal(new[] { 4, 4, 4, 5 }, Object.FindObjectsOfType<Boss>().Select(b => b.Count).OrderBy(c => c));

        var part = Object.FindObjectsOfType<Boss>().First(b => b.Level == 0);
        // ShootAt works out the drag that turns the gun toward the level-0 part.
        play.ShootAt(part.transform.position);
        play.Wait(20);
        Assert.Equal(0, part.Count);
        // The saved state level is still 4 after the part goes down.
        Assert.Equal(0, GamePorgressSaver.GetStateLevel() - 4);

        Defeat(play);
        Assert.Contains("sound BossDestroy", play.Lines);
        Assert.Contains("vibrate", play.Lines);
        Assert.Equal(GameState.Level, GamePorgressSaver.LevelCheckpoint);
        Assert.Equal(GameState.MenuState.BOSSDEFEAT, GameState.MenuStatus);
        // Defeating the boss leaves 3 keys for the capsules.
        Assert.Equal(3, CapsulesWindow.Instance.KeysAmount);
        Assert.Empty(Object.FindObjectsOfType<Boss>());
    }

    [Fact]
    public void TheBossChosenIsTheFirstWhoseLevelIsNotPassedElseTheLast()
    {
        using var play = new Play().Launch(Scenes.First, 6);
        var controller = SuperManager.Instance.BossController;
        // Select is deferred, so ChooseBoss runs while Assert.Equal enumerates, one level at a
        // time in this order. Each step reads CurrentBoss right after its own call.
        var bosses = new[] { 1, 4, 20, 21, 50, 99 }.Select(level =>
        {
            controller.ChooseBoss(level);
            return (controller.CurrentBoss.BossNumInOrder, controller.CurrentBoss.BossSpawnNum);
        });
        // Levels 1 and 4 pick boss 0 (spawn 4), level 20 picks boss 1 (spawn 20), and 21, 50 and
        // 99 all pick boss 2 (spawn 50).
        Assert.Equal(new[] { (0, 4), (0, 4), (1, 20), (2, 50), (2, 50), (2, 50) }, bosses);
    }
}
