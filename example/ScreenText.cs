/*
 * Builds a plain-text snapshot of what the game shows and writes it to the console in one
 * Console.Write call. Print starts with a timestamp and scene header and stops there when no
 * SuperManager exists. Otherwise it adds the HUD values, a grid of the board built by mapping
 * every block and flying drone to its nearest cell, the gun's aim and aim line, the bonus bar and
 * banners, the open windows with their texts, and the names of the pressable buttons. Pressable
 * looks up one of those buttons by name, using the same on-screen test as the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>The screen as text: the HUD, the board, the gun, the open windows and the buttons.</summary>
public static class ScreenText
{
    /// <summary>
    /// The symbols match those returned by Cell; a bare number on the board is a block's count.
    /// </summary>
    public const string Legend = "+1 drone, $ coin, <> row laser, | column laser, * bomb, ? randomizer, @ black hole, "
        + "C collector, ^ rows up, _ bottom border, B boss part, o drone";

    static bool OnScreen(Transform t)
    {
        // Without a main camera the point is the origin, which passes the inclusive bounds test,
        // so every transform then counts as on screen.
        var p = Camera.main == null ? Vector3.zero : Camera.main.WorldToScreenPoint(t.position);
        return p.x >= 0 && p.x <= UnityEngine.Screen.width && p.y >= 0 && p.y <= UnityEngine.Screen.height;
    }

    static IEnumerable<EventTrigger> Pressables() =>
        Object.FindObjectsOfType<EventTrigger>().Where(t => t.enabled && OnScreen(t.transform));

    /// <summary>
    /// Gives null when no enabled, on-screen trigger has that name; with several matches the first
    /// one found wins.
    /// </summary>
    public static EventTrigger Pressable(string name) => Pressables().FirstOrDefault(t => t.name == name);

    /// <summary>
    /// When the root has no visible text the trailing ": " is trimmed away, so "window Shop: "
    /// becomes "window Shop".
    /// </summary>
    static string Shown(string what, Component root) => (what + ": " + Texts(root)).TrimEnd(' ', ':');

    /// <summary>
    /// UI Text values come first and TextMesh values after them; blank strings are dropped and the
    /// rest are joined with " | ".
    /// </summary>
    static string Texts(Component root) => string.Join(" | ",
        root.GetComponentsInChildren<Text>().Select(t => t.text)
            .Concat(root.GetComponentsInChildren<TextMesh>().Select(t => t.text))
            .Where(t => !string.IsNullOrWhiteSpace(t)));

    /// <summary>
    /// Boss parts show "B" followed by their count; enemies and any type not listed show only their
    /// count.
    /// </summary>
    static string Cell(FieldObject o)
    {
        switch (o.Type)
        {
            case ObjectType.BONUS_ADD: return "+1";
            case ObjectType.BONUS_COIN: return "$";
            case ObjectType.BONUS_HORIZONTAL: return "<>";
            case ObjectType.BONUS_VERTICAL: return "|";
            case ObjectType.BONUS_BOMB: return "*";
            case ObjectType.BONUS_RANDOMAIZER: return "?";
            case ObjectType.BONUS_BLACKHOLE: return "@";
            case ObjectType.BONUS_COLLECTOR: return "C";
            case ObjectType.BONUS_LINEUP: return "^";
            case ObjectType.BONUS_DOWNSIDE: return "_";
            case ObjectType.BOSS: return "B" + o.Count;
            default: return o.Count.ToString();
        }
    }

    public static void Print()
    {
        var s = new StringBuilder();
        // The header is built before the SuperManager check, so it is still printed when the game
        // objects are missing.
        s.AppendLine($"-- {Time.realtimeSinceStartup:F2} s, scene {Player.Scene}");
        if (SuperManager.Instance == null)
        {
            Console.Write(s);
            return;
        }
        var gui = SuperManager.Instance.GUIManager;
        var gun = SuperManager.Instance.Gun;
        s.AppendLine($"menu {GameState.MenuStatus}, game {GameState.Status}, speed x{Time.timeScale}");
        s.AppendLine($"level {GameState.Level}, score {gui.ScoreText.text}, best {gui.BestText.text}, coins {gui.CoinText.text}, "
            + $"drones in gun {GameObject.Find("BallsAmount")?.GetComponent<TextMesh>().text}");

        var cells = new Dictionary<(int, int), string>();
        var flying = Object.FindObjectsOfType<Ball>();
        // Blocks are listed before flying drones and only the first object in a cell is kept, so a
        // block hides a drone in the same cell.
        foreach (var o in Object.FindObjectsOfType<FieldObject>().Where(o => !(o is BossFieldObject)).Cast<Component>().Concat(flying))
        {
            var at = Field.WorldToFieldPos(o.transform.position);
            // Positions are rounded to the nearest cell and keyed as (row, column); a drone at
            // field position (2.4, 0.6) lands in row 1, column 2.
            var key = (Mathf.RoundToInt(at.y), Mathf.RoundToInt(at.x));
            if (!cells.ContainsKey(key)) cells[key] = o is FieldObject f ? Cell(f) : "o";
        }
        s.AppendLine("board  " + string.Concat(Enumerable.Range(0, Field.Cols).Select(c => c.ToString().PadLeft(4))));
        // Rows run from the spawn row -1 through Field.Row, one more than the last board row, so 8
        // board rows print 10 lines, each cell padded to 4 characters.
        for (int r = -1; r <= Field.Row; r++)
            s.AppendLine($"row {r,2} " + string.Concat(Enumerable.Range(0, Field.Cols).Select(c => (cells.TryGetValue((r, c), out var v) ? v : ".").PadLeft(4))));
        s.AppendLine("(" + Legend + ")");

        var barrel = GameObject.Find("GunObject").transform;
        var line = barrel.GetComponentInChildren<LineRenderer>();
        // Maps the Euler z angle from 0 to 360 onto -180 to 180, so 350 prints as -10 degrees.
        float aim = barrel.eulerAngles.z > 180 ? barrel.eulerAngles.z - 360 : barrel.eulerAngles.z;
        s.Append($"gun at x {gun.transform.position.x:F2}, aim {aim:F0} deg, drones in flight {flying.Length}");
        if (line.positionCount > 0)
            s.Append(", aim line " + string.Join(" ", Enumerable.Range(0, line.positionCount).Select(i => (Vector2)line.GetPosition(i))));
        s.AppendLine();
        var bar = GameObject.Find("BonusBar");
        var icons = bar == null ? new string[0] : bar.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name).ToArray();
        if (icons.Length > 0) s.AppendLine("bonus bar: " + string.Join(", ", icons));
        foreach (var name in new[] { "FieldEmptyBanner", "CheckpointBanner" })
        {
            var banner = GameObject.Find(name);
            // A banner counts as shown only while its world x is within 1.5 of zero.
            if (banner != null && Mathf.Abs(banner.transform.position.x) < 1.5f) s.AppendLine("banner: " + name);
        }

        var menu = Object.FindObjectOfType<GUIDroneControll>();
        if (menu.Drone.gameObject.activeSelf) s.AppendLine(Shown("window Menu", menu.CommonContainer));
        foreach (var w in Object.FindObjectsOfType<InformationPanel>().Where(p => !p.IsHided))
            s.AppendLine(Shown("window " + w.name, w));
        foreach (var day in Object.FindObjectsOfType<Day>())
            s.AppendLine($"  day {day.DayNum + 1}" + (day.transform.GetChild(0).gameObject.activeSelf ? " taken" : "")
                + (day.transform.GetChild(1).gameObject.activeSelf ? " today" : ""));
        foreach (var page in Object.FindObjectsOfType<ItemInformationPanel>().Where(p => p.transform.GetChild(0).gameObject.activeSelf))
            s.AppendLine(Shown("window Dock", page));
        var boss = CapsulesWindow.Instance;
        if (boss != null && boss.infoPanel.gameObject.activeSelf && OnScreen(boss.infoPanel))
            s.AppendLine(Shown("window BossReward", boss.infoPanel));
        foreach (var name in new[] { "Beauty", "Egg", "HandTutor" })
        {
            var shown = GameObject.Find(name);
            if (shown != null) s.AppendLine(Shown("shown " + name, shown.transform));
        }
        // Names are deduplicated, so several buttons sharing a name appear once.
        s.AppendLine("buttons: " + string.Join(", ", Pressables().Select(t => t.name).Distinct()));
        Console.Write(s);
    }
}
