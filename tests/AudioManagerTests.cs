/*
 * Switching the sound off through SoundToggle in the pause menu mutes AudioManager and shows the
 * drone's mute mark. No sound line is printed after Continue, and both states survive a relaunch.
 */
using UnityEngine;
using Xunit;

public class AudioManagerTests
{
    [Fact]
    public void TheSoundDroneSwitchesTheSoundOffAndTheChoiceIsKept()
    {
        using var play = new Play().Launch(Scenes.First, 7);
        play.Click("PauseButton");
        play.Wait(1.5f);
        play.Click("SoundToggle");
        Assert.True(AudioManager.Instance.Mute);
        Assert.True(SoundDrone.Instance.MuteMark.activeSelf);
        // The lines are cleared first, so any sound printed by Continue would be caught.
        play.Lines.Clear();
        play.Click("Continue");
        Assert.DoesNotContain(play.Lines, l => l.StartsWith("sound"));

        play.Relaunch(7);
        Assert.True(AudioManager.Instance.Mute);
        Assert.True(SoundDrone.Instance.MuteMark.activeSelf);
    }
}
