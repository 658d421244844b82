/*
 * The first launch goes through the intro video scene and sets the logo flag. A relaunch skips
 * that scene.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LogoLoadingTests
{
    [Fact]
    public void FirstLaunchPlaysTheIntroThenLaterLaunchesGoStraightToTheGame()
    {
        using var play = new Play().Launch();
        Assert.Equal(new[] { "scene Logo", "scene 1_Video1", "scene StartScene" }, play.Lines.Where(l => l.StartsWith("scene")));
        Assert.True(PlayerPrefsUtility.GetBool("LogoProcessed3"));

        // The lines are cleared so that only the relaunch's scenes are compared.
        play.Lines.Clear();
        play.Relaunch(3);
        Assert.Equal(new[] { "scene Logo", "scene StartScene" }, play.Lines.Where(l => l.StartsWith("scene")));
    }
}
