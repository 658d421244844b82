/*
 * Each case builds a board, attaches a drop-down bonus of one type to the block above the gun and
 * destroys it with one shot. The helper checks the bonus sound and that the bonus bar shows the
 * type active, and waits 8 seconds before returning the still-running Play for the caller to check
 * the bonus's effect and then dispose of.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BonusDropDownTests
{
    /// <summary>The block straight above the gun carries a drop-down bonus of that type; one shot destroys it.</summary>
    static Play Drop(DropDownObjectType type, int drones = 1)
    {
        var play = new Play();
        Play.SaveBoard(5, drones, (2, 3, ObjectType.ENEMY, 1), (1, 0, ObjectType.ENEMY, 50), (1, 6, ObjectType.ENEMY, 50));
        play.Launch(seconds: 3);
        // The bonus is taken from the spawner's BONUS_DROPDOWN enemy and hung on block (2,3); its
        // type is set afterwards on the single BonusDropDown in the scene.
        Play.At(2, 3).SetDropDownBonus(Spawner.Instance.GetEnemy(ObjectType.BONUS_DROPDOWN));
        Object.FindObjectOfType<BonusDropDown>().type = type;
        play.Shoot();
        play.Wait(1);
        Assert.Contains("sound BonusDropDown", play.Lines);
        Assert.True(BonusBar.Instance.IsActive(type));
        play.Wait(8);
        return play;
    }

    [Fact]
    public void EachDroppedBonusFliesToTheBarAndTakesEffect()
    {
        using (var freeze = Drop(DropDownObjectType.FREEZE))
            Assert.Equal((5, 1), (GameState.Level, Play.At(1, 0).RowNum));

        using (var trajectory = Drop(DropDownObjectType.TRAJECTORY))
        {
            // A 10-pixel drag downward, held for one second, draws the trajectory; the length
            // summed over its segments must be 12, to one decimal place.
            Player.TouchDown(new Vector2(360, 300));
            Player.TouchMove(new Vector2(360, 290));
            Player.Run(1);
            var line = GameObject.Find("Trajectory").GetComponent<LineRenderer>();
            float length = Enumerable.Range(1, line.positionCount - 1).Sum(i => Vector3.Distance(line.GetPosition(i - 1), line.GetPosition(i)));
            Assert.Equal(12, length, 1);
        }

        using (var hits = Drop(DropDownObjectType.HITINCREASE))
        {
            hits.ShootAt(Play.At(2, 0).transform.position);
            hits.Wait(8);
            // The shot at (2,0) with HITINCREASE active should leave the block at (3,0) at 48.
            Assert.Equal(48, Play.At(3, 0).Count);
        }

        using var guns = Drop(DropDownObjectType.GUNUPGRADE, 3);
        guns.Shoot();
        guns.Wait(0.5f);
        // The x positions of the drones in flight, rounded to tenths, must be three distinct
        // values, so the three drones leave side by side rather than in one line.
        var launched = Object.FindObjectsOfType<Ball>().Select(b => Mathf.RoundToInt(b.transform.position.x * 10)).Distinct().Count();
        Assert.Equal(3, launched);
    }
}
