/*
 * Runs the game with the test bot switched on and checks, through the printed sound lines and the
 * menu state, what the bot does without any input from the test. The first test waits for the
 * bot's first launch and then for game over, and expects gameplay to restart at level 2. The
 * second test destroys a boss outright and expects the bot to get from the boss-defeat menu back
 * into gameplay.
 */
using UnityEngine;
using Xunit;

public class AITests
{
    [Fact]
    public void TheTestBotAimsFiresAndRestartsAfterGameOverByItself()
    {
        using var play = new Play();
        Play.SaveBoard(12, 1, (7, 3, ObjectType.ENEMY, 90));
        play.Launch(seconds: 2, bot: true);
        Assert.Contains("sound GunLaunch", play.Lines);
        // Polls in half-second steps, for at most 40 steps (20 seconds), until the GameOver sound
        // has printed.
        for (int i = 0; i < 40 && !play.Lines.Contains("sound GameOver"); i++) play.Wait(0.5f);
        Assert.Equal(GameState.MenuState.MAINMENU_GAMEOVER, GameState.MenuStatus);
        play.Wait(1.5f);
        Assert.Equal((GameState.MenuState.GAMEPLAY, 2), (GameState.MenuStatus, GameState.Level));
    }

    [Fact]
    public void AfterABossTheTestBotLeavesTheRewardWindowOnceItTakesInput()
    {
        using var play = new Play();
        Play.SaveBoard(4, 40, (1, 0, ObjectType.ENEMY, 90));
        play.Launch(seconds: 3, bot: true);
        for (int i = 0; i < 60 && !Spawner.Instance.BossOnField; i++) play.Wait(0.5f);
        // Each boss part is hit by its own Count in one call.
        foreach (var part in Object.FindObjectsOfType<Boss>()) part.Hit(part.Count);
        // Single frames, at most 600, until the menu reaches BOSSDEFEAT; the 2.5-second wait after
        // this is the time the bot has to leave it.
        for (int i = 0; i < 600 && GameState.MenuStatus != GameState.MenuState.BOSSDEFEAT; i++) Player.Frame();
        play.Wait(2.5f);
        Assert.Equal(GameState.MenuState.GAMEPLAY, GameState.MenuStatus);
    }
}
