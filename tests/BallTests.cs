/*
 * For each drone type, saves the matching skin as the DRONE preference and relaunches so the gun
 * uses it. After one shot, the test checks the first drone's scale and how many drones are slaves.
 * For RANDOM and STANDART it also checks whether the drone drifts sideways. Finally it counts
 * GunLaunch sounds and, where a count string is given, compares the four blocks' remaining counts.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each drone type, selected through SkinContainer: three drones shot straight up at a block with a
/// block above it and two beside its lower neighbours; the first drone is the special one.
/// </summary>
public class BallTests
{
    [Theory]
    [InlineData(BallType.Type.STANDART, "9 6 9 9", 3, 0.7f)]
    [InlineData(BallType.Type.SIZERXL, "", 3, 1.666f)]
    [InlineData(BallType.Type.SIZERL, "", 3, 1f)]
    [InlineData(BallType.Type.SIZERS, "", 3, 0.55f)]
    [InlineData(BallType.Type.SIZEXS, "", 3, 0.5f)]
    [InlineData(BallType.Type.SEPARATOR, "9 5 9 9", 4, 0.7f)]
    [InlineData(BallType.Type.PERFORATOR, "9 7 9 8", 3, 0.7f)]
    [InlineData(BallType.Type.HUNTER, "9 5 9 9", 3, 0.7f)]
    [InlineData(BallType.Type.NEIGHBOUR, "8 5 8 9", 3, 0.7f)]
    [InlineData(BallType.Type.LAZERVERT, "9 5 9 8", 3, 0.7f)]
    [InlineData(BallType.Type.LAZERHOR, "8 6 8 9", 3, 0.7f)]
    [InlineData(BallType.Type.PAIRED, "9 6 9 9", 3, 0.7f)]
    [InlineData(BallType.Type.TRIPPLE, "9 6 9 9", 3, 0.7f)]
    [InlineData(BallType.Type.RANDOM, "", 3, 0.7f)]
    public void EachDroneTypeFliesAsItsSpecGivesIt(BallType.Type type, string counts, int launches, float size)
    {
        using var play = new Play();
        Play.SaveBoard(5, 3, (2, 3, ObjectType.ENEMY, 9), (3, 2, ObjectType.ENEMY, 9), (3, 4, ObjectType.ENEMY, 9), (1, 3, ObjectType.ENEMY, 9), (1, 0, ObjectType.ENEMY, 50));
        // The first launch is needed only to list the skins; the index whose drone has the wanted
        // type is saved, and the relaunch below picks it up.
        PlayerPrefs.SetInt("DRONE", play.Launch(seconds: 2).Skins().First(i => SkinContainer.Instance.GetDrone(i).Type == type));
        play.Relaunch(3);
        play.Shoot();
        play.Wait(0.3f);
        var balls = Object.FindObjectsOfType<Ball>();
        // The scale is compared to two decimal places, so 1.666 stands for the XL size.
        Assert.Equal(size, balls[0].transform.localScale.x, 2);
        // PAIRED should add one slave drone and TRIPPLE two; every other type flies alone.
        Assert.Equal(type == BallType.Type.PAIRED ? 1 : type == BallType.Type.TRIPPLE ? 2 : 0, balls.Count(b => b.IsSlave));
        play.Wait(0.5f);
        if (type == BallType.Type.RANDOM || type == BallType.Type.STANDART)
            Assert.Equal(type == BallType.Type.RANDOM, balls[0].GetComponent<Rigidbody2D>().velocity.x != 0);
        play.Wait(12);
        // Three launches for every type except SEPARATOR, which makes four.
        Assert.Equal(launches, play.Lines.Count(l => l == "sound GunLaunch"));
        if (counts != "")
            Assert.Equal(counts, string.Join(" ", new[] { (4, 2), (3, 3), (4, 4), (2, 3) }.Select(p => Play.At(p.Item1, p.Item2).Count)));
    }
}
