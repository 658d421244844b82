/*
 * From the pause menu, each service button must print its call. The info screen must open and go
 * back to the pause menu.
 */
using UnityEngine;
using Xunit;

public class HamburgerImplementationTests
{
    [Fact]
    public void ShareOtherGamesLeaderboardAchievementsAndInfoReachTheirServices()
    {
        using var play = new Play().Launch(Scenes.First, 7);
        play.Click("PauseButton");
        play.Wait(1.5f);
        // All four are clicked before any line is checked, since each only adds a printed line.
        foreach (var button in new[] { "Share", "OtherGames", "Leaderboard", "Achievements" }) play.Click(button);
        Assert.Contains("link opened: https://play.example.com/share", play.Lines);
        Assert.Contains("link opened: https://play.example.com/developer", play.Lines);
        Assert.Contains("leaderboard shown: LEADERBOARD_ID_PLACEHOLDER", play.Lines);
        Assert.Contains("achievements shown", play.Lines);

        play.Click("InfoButton");
        play.Wait(1);
        Assert.Equal(GameState.MenuState.INFO, GameState.MenuStatus);
        play.Click("BackToMenu");
        play.Wait(1);
        // Back from the info screen returns to the pause menu, not to gameplay.
        Assert.Equal(GameState.MenuState.MAINMENU_PAUSE, GameState.MenuStatus);
    }
}
