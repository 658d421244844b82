// Stand-in for the Unity engine (UnityEngine): time, input, the console, application settings,
// PlayerPrefs (a plain text file under Application.persistentDataPath), Resources (a folder
// shipped beside the game), scenes, analytics, social sign-in (always refused), and the attributes
// the scripts carry. Not the engine; only what the game's scripts call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Time
    {
        public static float time => PlayerLoop.inFixedStep ? PlayerLoop.fixedTime : PlayerLoop.time;
        public static float deltaTime => PlayerLoop.inFixedStep ? fixedDeltaTime : PlayerLoop.FrameTime * PlayerLoop.timeScale;
        public static float unscaledDeltaTime => PlayerLoop.FrameTime;
        public static float unscaledTime => PlayerLoop.unscaledTime;
        public static float realtimeSinceStartup => PlayerLoop.unscaledTime;
        /// <summary>
        /// The fixed step is always 0.02 seconds here and has no setter, while Unity lets scripts
        /// set Time.fixedDeltaTime.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
        public static int frameCount => PlayerLoop.frameCount;
        public static float timeScale
        {
            get => PlayerLoop.timeScale;
            set => PlayerLoop.timeScale = Mathf.Clamp(value, 0, 100);
        }
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
    }

    /// <summary>One finger, fed by the start program: present while down and on the frame it lifts.</summary>
    public static class Input
    {
        static bool down, pressed, released;
        static Vector2 pointer;
        static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static bool overUI;

        internal static void Reset()
        {
            down = pressed = released = overUI = false;
            pointer = Vector2.zero;
            keys = new HashSet<KeyCode>();
        }

        internal static void Press(Vector2 at) { down = pressed = true; pointer = at; }
        internal static void MoveTo(Vector2 at) => pointer = at;
        internal static void Release() { if (down) { down = false; released = true; } }
        internal static void Key(KeyCode key) => keys.Add(key);
        internal static void EndFrame()
        {
            pressed = released = false;
            keys.Clear();
        }

        public static Vector3 mousePosition => pointer;
        public static bool GetMouseButtonDown(int button) => button == 0 && pressed;
        public static bool GetMouseButton(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && released;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static int touchCount => down || released ? 1 : 0;
        /// <summary>
        /// The index is ignored, so every call gives finger 0 at the pointer; Unity keeps one touch
        /// per finger and rejects an index past touchCount.
        /// </summary>
        public static Touch GetTouch(int index) => new Touch { fingerId = 0, position = pointer };
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is always 720 by 1280 pixels here, whatever the window, while Unity reports
        /// the real screen or window size.
        /// </summary>
        public static int width => 720;
        public static int height => 1280;
    }

    public static class Debug
    {
        public static void Log(object message) => Player.Log?.Invoke(message?.ToString());
        public static void LogError(object message) => Error(message?.ToString());
        public static void LogException(Exception e) => Error(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        /// <summary>
        /// Nothing is drawn in this stub; Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }

        static void Error(string text)
        {
            Player.Errors.Add(text);
            Player.ErrorOutput?.Invoke("error: " + text);
        }
    }

    public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11 }
    public enum SystemLanguage { English = 10, Russian = 30, Unknown = 42 }

    public static class Application
    {
        /// <summary>The environment variable that moves persistentDataPath (where PlayerPrefs live).</summary>
        public const string DataPathVariable = "PERSISTENT_DATA_PATH";

        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// The platform is always Android here; Unity reports the platform the game actually runs
        /// on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;

        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable(DataPathVariable);
                return string.IsNullOrEmpty(path)
                    ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "arcade")
                    : path;
            }
        }

        /// <summary>The machine's language, as a phone reports it: from the locale settings.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                var locale = new[] { "LC_ALL", "LC_MESSAGES", "LANG" }.Select(Environment.GetEnvironmentVariable)
                    .FirstOrDefault(v => !string.IsNullOrEmpty(v)) ?? "";
                if (locale.StartsWith("ru", StringComparison.OrdinalIgnoreCase)) return SystemLanguage.Russian;
                return locale.StartsWith("en", StringComparison.OrdinalIgnoreCase) ? SystemLanguage.English : SystemLanguage.Unknown;
            }
        }

        /// <summary>
        /// The link is only printed here, while Unity opens it with the system's default handler,
        /// such as the browser.
        /// </summary>
        public static void OpenURL(string url) => Player.Print("link opened: " + url);
    }

    public static class Handheld
    {
        /// <summary>
        /// Only printed here; Unity makes a handheld device vibrate.
        /// </summary>
        public static void Vibrate() => Player.Print("vibrate");
    }

    /// <summary>Keys and values in a text file, one key a line: "int NAME=5", "float NAME=0.5", "string NAME=text".</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        internal static void Reset() => values = null;

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (!File.Exists(FilePath)) return values;
                foreach (var line in File.ReadAllLines(FilePath))
                {
                    int space = line.IndexOf(' '), eq = line.IndexOf('=');
                    if (space < 0 || eq < space) continue;
                    string type = line.Substring(0, space), key = line.Substring(space + 1, eq - space - 1), text = line.Substring(eq + 1);
                    if (type == "int" && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i)) values[key] = i;
                    else if (type == "float" && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var f)) values[key] = f;
                    else if (type == "string") values[key] = text;
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetFloat(string key, float value) => Values[key] = value;
        public static void SetString(string key, string value) => Values[key] = value;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) => Values.Remove(key);

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Values.OrderBy(p => p.Key, StringComparer.Ordinal).Select(p =>
                (p.Value is int ? "int " : p.Value is float ? "float " : "string ") + p.Key + "="
                + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    /// <summary>Assets in the Resources folder shipped beside the game, found by path without extension.</summary>
    public static class Resources
    {
        public static Object Load(string path, Type type)
        {
            var root = Path.Combine(AppContext.BaseDirectory, "Resources");
            // Only TextAsset loads in this stub, and any other type gives null, while Unity's
            // Resources.Load loads any asset type stored under a Resources folder.
            if (!Directory.Exists(root) || type != typeof(TextAsset)) return null;
            var file = Directory.EnumerateFiles(root, "*", SearchOption.AllDirectories).FirstOrDefault(f =>
            {
                var rel = Path.GetRelativePath(root, f).Replace('\\', '/');
                return rel.Substring(0, rel.Length - Path.GetExtension(rel).Length) == path;
            });
            return file == null ? null : new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
        }

    }

    /// <summary>The social platform in use; a stand-in refuses every sign-in.</summary>
    public static class Social
    {
        class RefusingPlatform : ISocialPlatform
        {
            public ILocalUser localUser { get; } = new RefusedUser();
            public void ShowAchievementsUI() => Player.Print("achievements: not signed in");
            public void ReportScore(long score, string board, Action<bool> callback) => callback?.Invoke(false);
            public void ReportProgress(string id, double progress, Action<bool> callback) => callback?.Invoke(false);
        }

        public static ISocialPlatform Active { get; set; }
        public static ILocalUser localUser => Active.localUser;
        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
        public static void ReportProgress(string id, double progress, Action<bool> callback) => Active.ReportProgress(id, progress, callback);

        static Social() => Reset();
        internal static void Reset() => Active = new RefusingPlatform();
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute(float height = 8) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type m_Type0, m_Type1;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ShowAchievementsUI();
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
    }

    /// <summary>A user whose sign-in is refused, as on a machine with no account.</summary>
    public class RefusedUser : ILocalUser
    {
        public bool authenticated => false;
        public void Authenticate(Action<bool> callback)
        {
            Player.Print("sign-in refused");
            callback?.Invoke(false);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = PlayerLoop.activeScene };

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation { sceneName = sceneName };
            PlayerLoop.loads.Add(op);
            return op;
        }

        public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName);
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName) => CustomEvent(customEventName, null);

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            // The event is only printed here and the result is always Ok, while Unity hands it to
            // its Analytics service, which can refuse it with other results.
            var data = eventData == null ? "" : " {" + string.Join(", ", eventData.Select(p => p.Key + ": " + p.Value)) + "}";
            Player.Print("analytics " + customEventName + data);
            return AnalyticsResult.Ok;
        }
    }
}
