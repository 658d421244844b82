/*
 * Checks how rows from the spawner's GetNextEnemyLine change with the level. Each call builds one
 * row, and the spawner's state carries from one call to the next, so the patterns below depend on
 * the order of the calls.
 */
using System.Linq;
using Xunit;

public class SpawnerTests
{
    /// <summary>
    /// Sets the level, then draws the given number of rows and writes "+" for each row holding an
    /// add bonus and "." for each row without one.
    /// </summary>
    static string AddBonuses(int level, int rows)
    {
        GameState.Level = level;
        return string.Concat(Enumerable.Range(0, rows).Select(_ => Spawner.Instance.GetNextEnemyLine().Contains(ObjectType.BONUS_ADD) ? "+" : "."));
    }

    [Fact]
    public void TheAddBonusComesEveryRowBelowLevel200ThenMoreRarely()
    {
        using var play = new Play().Launch(Scenes.First, 5);
        Assert.Equal("++++++++", AddBonuses(199, 8));
        // At level 200 the bonus is skipped every seventh row: six "+" then one ".".
        Assert.Equal("++++++.++++++.", AddBonuses(200, 14));
        // One row at level 1 comes before each later pattern, so every pattern starts from the
        // state a low-level row leaves.
        AddBonuses(1, 1);
        Assert.Equal("+++.+++.", AddBonuses(250, 8));
        AddBonuses(1, 1);
        // At 300 the cycle is 11 rows with two bonus rows; at 400 it is still 11 rows, but with
        // only one.
        Assert.Equal(".........++.........++", AddBonuses(300, 22));
        AddBonuses(1, 1);
        Assert.Equal("..........+..........+", AddBonuses(400, 22));
    }

    [Fact]
    public void ANormalRowHasAnEnemyAndTheBossLevelBringsItsRowsWithOneAddBonusEach()
    {
        using var play = new Play().Launch(Scenes.First, 5);
        GameState.Level = 3;
        Assert.All(Enumerable.Range(0, 50).Select(_ => Spawner.Instance.GetNextEnemyLine()),
            line => Assert.Contains(line, t => t == ObjectType.ENEMY || t == ObjectType.ENEMY_CUT || t == ObjectType.ENEMY_TRIAN || t == ObjectType.ENEMY_TRIANINVERS));
        // Levels 4 to 8 each draw one row; the first four hold only an add bonus, and the fifth
        // again holds an enemy.
        var boss = Enumerable.Range(4, 5).Select(level =>
        {
            GameState.Level = level;
            return Spawner.Instance.GetNextEnemyLine();
        }).ToArray();
        Assert.True(Spawner.Instance.BossOnField);
        Assert.All(boss.Take(4), line => Assert.Equal(new[] { ObjectType.BONUS_ADD }, line.Where(t => t != ObjectType.NONE)));
        Assert.Contains(boss[4], t => t == ObjectType.ENEMY || t == ObjectType.ENEMY_CUT || t == ObjectType.ENEMY_TRIAN || t == ObjectType.ENEMY_TRIANINVERS);
    }
}
