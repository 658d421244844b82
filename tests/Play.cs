using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the example's scenes on the engine stand-in's player loop, as the start program does, with
/// PlayerPrefs in a temporary folder; the game's static instances and events are put back as they
/// were before any game ran, so each test starts from a fresh launch.
/// </summary>
public sealed class Play : IDisposable
{
    static readonly Dictionary<FieldInfo, object> statics = Snapshot();
    public readonly List<string> Lines = new List<string>();
    readonly string folder = Directory.CreateTempSubdirectory().FullName;

    public Play(string language = "en_US.UTF-8")
    {
        Environment.SetEnvironmentVariable(Application.DataPathVariable, folder);
        Environment.SetEnvironmentVariable("LC_ALL", language);
        Restart();
    }

    void Restart()
    {
        foreach (var s in statics) s.Key.SetValue(null, s.Value);
        Player.Reset();
        Player.Output = Lines.Add;
    }

    static Dictionary<FieldInfo, object> Snapshot() =>
        new[] { typeof(GameController).Assembly, typeof(Scenes).Assembly }.SelectMany(a => a.GetTypes())
            .Where(t => !t.ContainsGenericParameters)
            .SelectMany(t =>
            {
                RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                return t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            })
            .Where(f => !f.IsLiteral && !f.IsInitOnly)
            .ToDictionary(f => f, f => f.GetValue(null));

    /// <summary>A launch of the player: the first scene, or a later one as when it was opened directly.</summary>
    public Play Launch(string scene = Scenes.First, float seconds = 5, bool bot = false)
    {
        Restart();
        Scenes.Bot = bot;
        Scenes.Register();
        Player.Start(scene);
        Player.Run(seconds);
        return this;
    }

    /// <summary>Quits (saving PlayerPrefs) and launches again.</summary>
    public Play Relaunch(float seconds = 5)
    {
        Player.Quit();
        return Launch(Scenes.First, seconds);
    }

    public void Wait(float seconds) => Player.Run(seconds);

    /// <summary>Finger down near the gun, a drag down and aside, a second to aim, release.</summary>
    public void Shoot(float dx = 0, float dy = -200)
    {
        Player.TouchDown(new Vector2(360, 300));
        Player.TouchMove(new Vector2(360 + dx, 300 + dy));
        Player.Run(1);
        Player.TouchUp();
    }

    /// <summary>Shoots at a point: the gun turns twice the drag's angle, away from the drag's side.</summary>
    public void ShootAt(Vector2 target)
    {
        var d = target - (Vector2)GameObject.Find("LaunchPoint").transform.position;
        Shoot(-200 * Mathf.Sin(Mathf.Atan2(d.x, d.y) / 2) / Mathf.Cos(Mathf.Atan2(d.x, d.y) / 2));
    }

    public void Click(string name)
    {
        var button = ScreenText.Pressable(name);
        Assert.True(button != null, name + " is not on the screen");
        Player.Click(button);
    }

    /// <summary>Lays out a saved game: cells as (row, col, type, count).</summary>
    public static void SaveBoard(int level, int drones, params (int row, int col, ObjectType type, int count)[] cells)
    {
        GamePorgressSaver.SaveState(drones, level);
        for (int r = 0; r < 8; r++)
            for (int c = 0; c < 7; c++)
                GamePorgressSaver.SaveFieldCell(c, r, ObjectType.NONE, 0);
        foreach (var cell in cells) GamePorgressSaver.SaveFieldCell(cell.col, cell.row, cell.type, cell.count);
        PlayerPrefsUtility.SetBool("LogoProcessed3");
        PlayerPrefs.Save();
    }

    public System.Collections.Generic.IEnumerable<int> Skins() => Enumerable.Range(0, SkinContainer.Instance.BallsCount());

    /// <summary>A saved game laid out, launched, and shot straight up once.</summary>
    public static Play ShotOn(int level, int drones, params (int row, int col, ObjectType type, int count)[] cells)
    {
        var play = new Play();
        SaveBoard(level, drones, cells);
        play.Launch(seconds: 3);
        play.Shoot();
        return play;
    }

    public static FieldObject At(int row, int col) =>
        Field.ObjectFromFieldPos(col, row, ~0)?.GetComponent<FieldObject>();

    public string Said(string start) => Lines.FirstOrDefault(l => l.StartsWith(start));

    public void Dispose()
    {
        Player.Reset();
        Directory.Delete(folder, true);
    }
}
