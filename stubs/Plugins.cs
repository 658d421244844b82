// Stand-ins for the small plug-ins the scripts use, each written from the game's calls:
// - Assets.UTime: network time; answers the machine's UTC clock on the next frame.
// - MNPopup: the native popup; printed with its title, message and actions.
// - PlayerPrefsUtility: bools and dates kept in PlayerPrefs (dates as readable round-trip text).
// - TMPro: TextMeshPro holds its text.
// - NaughtyAttributes: inspector attributes; the scripts only name the namespace.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Assets.UTime
{
    public static class UTime
    {
        public static void GetUtcTimeAsync(Action<bool, string, DateTime> callback) =>
            PlayerLoop.Post(() => callback(true, null, DateTime.UtcNow));
    }
}

namespace TMPro
{
    public class TextMeshPro : Component
    {
        public string text = "";
    }
}

namespace NaughtyAttributes
{
    internal sealed class NamespaceMarker { }
}

public class MNPopup
{
    readonly string title, message;
    readonly List<string> actions = new List<string>();

    public MNPopup(string title, string message)
    {
        this.title = title;
        this.message = message;
    }

    public void AddAction(string title, Action callback) => actions.Add(title);
    public void AddDismissListener(Action callback) { }
    public void Show() => Player.Print("popup: " + title + " / " + message + " [" + string.Join(", ", actions) + "]");
}

public static class PlayerPrefsUtility
{
    public static bool GetBool(string key, bool defaultValue = false) => PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
    public static void SetBool(string key, bool value = true) => PlayerPrefs.SetInt(key, value ? 1 : 0);

    public static DateTime GetDateTime(string key, DateTime defaultValue) =>
        DateTime.TryParse(PlayerPrefs.GetString(key), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var d) ? d : defaultValue;
    public static void SetDateTime(string key, DateTime value) => PlayerPrefs.SetString(key, value.ToString("o", CultureInfo.InvariantCulture));
}
