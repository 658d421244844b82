/*
 * A drone fired at a steep angle onto a board with one enemy should, once it has hit nothing for a
 * while, get a randomizer made at its own position.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyManagerTests
{
    [Fact]
    public void ADroneThatHitsNothingForItsWaitTimeGetsARandomizerWhereItIs()
    {
        using var play = new Play();
        Play.SaveBoard(5, 1, (7, 0, ObjectType.ENEMY, 50));
        play.Launch(seconds: 3);
        // A long sideways drag gives a steep shot.
        play.Shoot(-400);
        play.Wait(9);
        Assert.DoesNotContain(Object.FindObjectsOfType<BonusMoveRandomizer>(), b => b.IsMadeByStuck);
        BonusMoveRandomizer randomizer = null;
        // The player is stepped one frame at a time, up to 90 frames, until a randomizer marked
        // IsMadeByStuck appears.
        for (int frame = 0; frame < 90 && randomizer == null; frame++)
        {
            Player.Frame();
            randomizer = Object.FindObjectsOfType<BonusMoveRandomizer>().SingleOrDefault(b => b.IsMadeByStuck);
        }
        Assert.True(((Vector2)Object.FindObjectOfType<Ball>().transform.position - (Vector2)randomizer.transform.position).magnitude < 0.2f);
    }
}
