using Xunit;

public class GunTests
{
    [Fact]
    public void ShotsFiredTheFrameTheGunIsReadyFlyAndReturnAsAnyOther()
    {
        using var play = new Play();
        Play.SaveBoard(5, 2, (1, 0, ObjectType.ENEMY, 90));
        // The test bot fires in the very frame the gun is ready, while the last drone still flies home.
        play.Launch(seconds: 3, bot: true);
        play.Wait(4);
        Assert.True(GameState.Level >= 8, "level " + GameState.Level);
    }
}
