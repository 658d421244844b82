/*
 * The tests drive the pause menu, the game-over menu and its actions, the score and coin texts,
 * and the easter egg. They use clicks, keys and direct calls to the game controller. GameOver
 * builds a board that ends the game after one shot, optionally with coins and a checkpoint saved
 * first.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GUIManager3DTests
{
    [Fact]
    public void PauseButtonPausesAndEscapeContinues()
    {
        using var play = new Play().Launch(seconds: 6);
        play.Click("PauseButton");
        play.Wait(1);
        // Pausing stops time with a time scale of 0.
        Assert.Equal((GameState.MenuState.MAINMENU_PAUSE, GameState.State.PAUSED, 0f), (GameState.MenuStatus, GameState.Status, Time.timeScale));
        Assert.NotNull(ScreenText.Pressable("Continue"));

        Player.Key(KeyCode.Escape);
        play.Wait(1.5f);
        // Escape brings back gameplay and a time scale of 1.
        Assert.Equal((GameState.MenuState.GAMEPLAY, GameState.State.READY, 1f), (GameState.MenuStatus, GameState.Status, Time.timeScale));
        Assert.Null(ScreenText.Pressable("Continue"));
    }

    static void GameOver(Play play, int coins = 0, int checkpoint = 0)
    {
        // A 90-count enemy at row 7, the row nearest the gun, with a single drone.
        Play.SaveBoard(12, 1, (7, 3, ObjectType.ENEMY, 90));
        // The checkpoint is saved with 4 drones and is skipped when it is 0.
        if (checkpoint > 0) GamePorgressSaver.SaveControlPoint(4, checkpoint);
        PlayerPrefs.SetInt("coins", coins);
        PlayerPrefs.Save();
        play.Launch(seconds: 12);
        play.Shoot();
        play.Wait(10);
    }

    [Fact]
    public void GameOverOpensTheMenuWithTheCheckpointAndStartPlaysANewGame()
    {
        using var play = new Play();
        GameOver(play, checkpoint: 9);
        Assert.Equal(GameState.MenuState.MAINMENU_GAMEOVER, GameState.MenuStatus);
        Assert.Contains("sound GameOver", play.Lines);
        Assert.Equal(0, GamePorgressSaver.GetStateLevel());
        // The menu shows the checkpoint level as "9 LVL" and its cost as 100.
        Assert.Equal(("9 LVL", "100"), (GameObject.Find("Level").GetComponent<UnityEngine.UI.Text>().text, GameObject.Find("Cost").GetComponent<UnityEngine.UI.Text>().text));

        play.Click("StartButton");
        play.Wait(3);
        // A new game starts at level 2 with one drone.
        Assert.Equal((GameState.MenuState.GAMEPLAY, 2, 1), (GameState.MenuStatus, GameState.Level, SuperManager.Instance.Gun.BallsCount));
    }

    [Fact]
    public void SecondChancePlaysTheVideoMovesTheRowsUpTwoStepsOnceAGame()
    {
        using var play = new Play();
        GameOver(play);
        // The 90-count enemy is picked out, since a single drone leaves its count above 80.
        var enemy = Object.FindObjectsOfType<Enemy>().Single(e => e.Count > 80);
        play.Click("SecondChance");
        play.Wait(3);
        Assert.Contains("ad REWARDED_VIDEO played", play.Lines);
        Assert.Equal((GameState.MenuState.GAMEPLAY, GameState.State.READY), (GameState.MenuStatus, GameState.Status));
        // After the second chance the enemy's row is expected to be 6.
        Assert.Equal(6, enemy.RowNum);
        // The game records that its second chance has been used.
        Assert.True(GameState.InvokedSecondChance);
    }

    [Fact]
    public void SecondChanceWithNoVideoReadyShowsThePopup()
    {
        // This board is launched through Play.ShotOn, and the button is pressed after 5 seconds
        // instead of the helper's 10.
        using var play = Play.ShotOn(12, 1, (7, 3, ObjectType.ENEMY, 90));
        play.Wait(5);
        play.Click("SecondChance");
        Assert.Contains("popup: Houston, we have a problem / Cannot load content [Ok]", play.Lines);
        Assert.Equal(GameState.MenuState.MAINMENU_GAMEOVER, GameState.MenuStatus);
    }

    [Fact]
    public void CheckpointTakesItsCostAndStartsThereOrOpensTheShopWhenShort()
    {
        using var play = new Play();
        GameOver(play, coins: 150, checkpoint: 9);
        play.Click("ControllPoint");
        play.Wait(2);
        // With 150 coins and a cost of 100, the game goes on at level 10 with 4 drones and 50
        // coins left.
        Assert.Equal((10, 4, 50), (GameState.Level, SuperManager.Instance.Gun.BallsCount, SuperManager.Instance.ScoreManager.Coins));

        using var poor = new Play();
        GameOver(poor, coins: 50, checkpoint: 9);
        poor.Click("ControllPoint");
        poor.Wait(1);
        // With 50 coins the shop opens and no coins are taken.
        Assert.Equal((GameState.MenuState.INAPPOPUP, 50), (GameState.MenuStatus, SuperManager.Instance.ScoreManager.Coins));
    }

    [Fact]
    public void TheScoreShowsUpTo999AndTheCoinsUpTo9999()
    {
        using var play = new Play().Launch(Scenes.First, 6);
        var gui = SuperManager.Instance.GUIManager;
        SuperManager.Instance.ScoreManager.UpdateScore(999);
        gui.OnScoreUpdate();
        play.Wait(0.5f);
        Assert.Equal("999", gui.ScoreText.text);
        SuperManager.Instance.ScoreManager.UpdateScore(1200);
        gui.OnScoreUpdate();
        play.Wait(0.5f);
        // Above 999 the score reads "999+", while the best score shows in full.
        Assert.Equal(("999+", "1200"), (gui.ScoreText.text, gui.BestText.text));

        SuperManager.Instance.ScoreManager.AddCoins(9999);
        gui.CoinsUpdate();
        play.Wait(2.5f);
        // 9999 coins are expected to read "9999+".
        Assert.Equal("9999+", gui.CoinText.text);
        SuperManager.Instance.ScoreManager.Buy(9000);
        gui.CoinsUpdate();
        play.Wait(2.5f);
        // Spending 9000 leaves 999 coins, shown in full.
        Assert.Equal("999", gui.CoinText.text);
    }

    [Fact]
    public void TheEasterEggRunsAfterGameOversAtLevels26And34And49InARow()
    {
        using var play = new Play().Launch(Scenes.First, 6);
        // Level 30 breaks the run, so only the later 26, 34, 49 should show the egg.
        foreach (var level in new[] { 26, 34, 30, 26, 34, 49 })
        {
            // The egg must be absent before each game over.
            Assert.Null(GameObject.Find("Egg"));
            GameState.Level = level;
            SuperManager.Instance.GameController.GameOver();
            play.Wait(1.5f);
            // At 49 the loop stops on the game-over screen, where the egg is then looked for.
            if (level == 49) break;
            play.Click("StartButton");
            play.Wait(2);
        }
        Assert.NotNull(GameObject.Find("Egg"));
        Assert.Contains("analytics EggReached!", play.Lines);
    }
}
