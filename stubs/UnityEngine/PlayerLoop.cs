// Stand-in for the Unity engine (UnityEngine): the player loop. It keeps the live objects, calls
// the scripts' messages by name (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate,
// OnDisable, OnDestroy, OnApplicationQuit), runs coroutines, clones prefabs, and loads scenes that
// the start program registers. Not the engine: a plain stand-in on a simulated clock of 60 frames
// a second, so a run repeats exactly.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>What the start program drives: scenes, frames, input, output.</summary>
    public static partial class Player
    {
        /// <summary>Lines the player shows (sounds, popups, ads, purchases, analytics, links).</summary>
        public static Action<string> Output = Console.WriteLine;
        /// <summary>Debug.Log lines; none are shown unless set.</summary>
        public static Action<string> Log;
        /// <summary>Errors and exceptions the scripts raised, as the engine's console shows them.</summary>
        public static readonly List<string> Errors = new List<string>();
        /// <summary>Where errors are shown as they come; none are shown unless set.</summary>
        public static Action<string> ErrorOutput;

        public static void AddScene(string name, Action build) => PlayerLoop.scenes[name] = build;
        /// <summary>Names a layer, as the project's settings do.</summary>
        public static void AddLayer(int layer, string name) => LayerMask.SetName(layer, name);
        public static void Start(string scene) => PlayerLoop.ActivateScene(scene);
        public static string Scene => PlayerLoop.activeScene;

        /// <summary>Marks an object (and its children) as a prefab: it gets no messages until cloned.</summary>
        public static GameObject Prefab(GameObject go) { PlayerLoop.MarkAsset(go); return go; }

        public static void Frame() => PlayerLoop.Frame();
        public static void Run(float seconds)
        {
            for (int i = Mathf.RoundToInt(seconds / PlayerLoop.FrameTime); i > 0; i--) PlayerLoop.Frame();
        }

        public static void Quit()
        {
            PlayerLoop.SendAll("OnApplicationQuit");
            PlayerPrefs.Save();
        }

        /// <summary>Drops every object, scene, setting and clock reading, as a fresh start of the player.</summary>
        public static void Reset()
        {
            PlayerLoop.Reset();
            Input.Reset();
            Physics2D.Reset();
            LayerMask.Reset();
            PlayerPrefs.Reset();
            Social.Reset();
            DG.Tweening.DOTween.Reset();
            EZ_Pooling.EZ_PoolManager.Reset();
            UnityEngine.Purchasing.UnityPurchasing.Reset();
            UnityEngine.EventSystems.EventSystem.current = null;
            FyberPlugin.FyberCallback.Reset();
            Errors.Clear();
            Random.InitState(0);
        }

        internal static void Print(string line) => Output?.Invoke(line);
    }

    internal static class PlayerLoop
    {
        internal const float FrameTime = 1f / 60f;
        internal const string KeptScene = "DontDestroyOnLoad";

        internal static Dictionary<string, Action> scenes;
        internal static List<GameObject> objects;
        internal static List<MonoBehaviour> behaviours;
        internal static List<MonoBehaviour> pendingStart;
        internal static List<Coroutine> coroutines;
        internal static List<Object> destroyQueue;
        internal static List<(float at, Action action)> posted;
        internal static List<AsyncOperation> loads;
        internal static string activeScene;
        internal static int building;
        internal static int tick;
        internal static bool inFixedStep;
        internal static float time, unscaledTime, fixedTime, timeScale;
        internal static int frameCount, fixedCount;
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        static PlayerLoop() => Reset();

        internal static void Reset()
        {
            scenes = new Dictionary<string, Action>();
            objects = new List<GameObject>();
            behaviours = new List<MonoBehaviour>();
            pendingStart = new List<MonoBehaviour>();
            coroutines = new List<Coroutine>();
            destroyQueue = new List<Object>();
            posted = new List<(float, Action)>();
            loads = new List<AsyncOperation>();
            activeScene = null;
            building = 0;
            tick = 0;
            inFixedStep = false;
            time = unscaledTime = fixedTime = 0;
            timeScale = 1;
            frameCount = fixedCount = 0;
        }

        // ---- messages ----

        static MethodInfo Message(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                if (found != null) break;
            }
            return messages[(type, name)] = found;
        }

        internal static bool Has(MonoBehaviour b, string name) => Message(b.GetType(), name) != null;

        internal static void Send(MonoBehaviour b, string name, object arg = null)
        {
            var m = Message(b.GetType(), name);
            if (m == null || b.destroyed) return;
            try
            {
                var result = m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (result is IEnumerator routine) StartCoroutine(b, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void SendToObject(GameObject go, string name, object arg)
        {
            foreach (var b in go.components.OfType<MonoBehaviour>().ToArray()) Send(b, name, arg);
        }

        internal static void SendAll(string name)
        {
            foreach (var b in behaviours.ToArray())
                if (!b.destroyed && !b.go.isAsset && b.go.activeInHierarchy) Send(b, name);
        }

        // ---- objects and their lifecycle ----

        internal static void Created(GameObject go)
        {
            go.scene = activeScene;
            objects.Add(go);
        }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour b) behaviours.Add(b);
            if (building == 0 && !c.go.isAsset) Activate(c);
        }

        internal static void MarkAsset(GameObject go)
        {
            go.isAsset = true;
            foreach (Transform child in go.transform) MarkAsset(child.go);
        }

        internal static IEnumerable<T> LiveObjects<T>() where T : Object =>
            objects.Where(g => !g.destroyed && !g.isAsset && g.activeInHierarchy)
                   .SelectMany(g => g.components).Where(c => !c.destroyed).OfType<T>();

        static void Activate(Component c)
        {
            if (c.destroyed || c.go.isAsset || !c.go.activeInHierarchy || !(c is MonoBehaviour b)) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.destroyed || !b.go.activeInHierarchy || !b.m_Enabled) return;
            if (!b.enableSent)
            {
                b.enableSent = true;
                Send(b, "OnEnable");
            }
            if (!b.started && !pendingStart.Contains(b)) pendingStart.Add(b);
        }

        static void Wake(GameObject go)
        {
            if (go.destroyed || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray()) Activate(c);
            foreach (Transform child in go.transform) Wake(child.go);
        }

        static void Sleep(GameObject go)
        {
            foreach (var b in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (b.enableSent)
                {
                    b.enableSent = false;
                    Send(b, "OnDisable");
                }
                StopAllCoroutines(b);
            }
            foreach (Transform child in go.transform)
                if (child.go.activeSelfValue) Sleep(child.go);
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.activeSelfValue == value) return;
            bool was = go.activeInHierarchy;
            go.activeSelfValue = value;
            if (building > 0 || go.isAsset) return;
            if (value && go.activeInHierarchy) Wake(go);
            if (!value && was) Sleep(go);
        }

        internal static void SetEnabled(Behaviour behaviour, bool value)
        {
            if (behaviour.m_Enabled == value) return;
            behaviour.m_Enabled = value;
            if (!(behaviour is MonoBehaviour b) || building > 0 || b.go.isAsset || !b.go.activeInHierarchy) return;
            if (value) Activate(b);
            else if (b.enableSent)
            {
                b.enableSent = false;
                Send(b, "OnDisable");
            }
        }

        internal static void Reparent(Transform t, Transform newParent, Action apply)
        {
            bool was = t.go.activeInHierarchy;
            apply();
            if (building > 0 || t.go.isAsset) return;
            bool now = t.go.activeInHierarchy;
            if (was && !now) Sleep(t.go);
            if (!was && now) Wake(t.go);
        }

        internal static void KeepAcrossScenes(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.go.scene = KeptScene;
        }

        internal static void Destroy(Object obj)
        {
            if (obj != null && !destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            // Destroying a Transform does nothing here, unlike Unity, which logs an error and
            // keeps it. A ScriptableObject is only flagged as destroyed, with no OnDisable or
            // OnDestroy sent, whereas Unity sends both to it.
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Sleep(go);
                Kill(go);
                go.transform.parentValue?.children.Remove(go.transform);
                go.transform.parentValue = null;
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour b)
                {
                    if (b.enableSent) Send(b, "OnDisable");
                    if (b.awoken) Send(b, "OnDestroy");
                    StopAllCoroutines(b);
                }
                c.destroyed = true;
                c.go.components.Remove(c);
            }
            else if (obj is ScriptableObject) obj.destroyed = true;
        }

        static void Kill(GameObject go)
        {
            foreach (var b in go.components.OfType<MonoBehaviour>())
                if (b.awoken) Send(b, "OnDestroy");
            foreach (Transform child in go.transform) Kill(child.go);
            foreach (var c in go.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour b) StopAllCoroutines(b);
            }
            go.destroyed = true;
            objects.Remove(go);
        }

        // ---- cloning ----

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            if (original is ScriptableObject so)
            {
                var copy = ScriptableObject.CreateInstance(so.GetType());
                CopySerialized(so, copy, map);
                copy.name = so.name + "(Clone)";
                return copy;
            }
            var source = original as GameObject ?? ((Component)original).gameObject;
            building++;
            var root = CloneTree(source, map);
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform)) CopySerialized(from, pair.Value, map);
            root.name = source.name + "(Clone)";
            if (parent != null) root.transform.SetParent(parent, worldPositionStays);
            if (position.HasValue)
            {
                root.transform.position = position.Value;
                root.transform.rotation = rotation.Value;
            }
            building--;
            if (building == 0) Wake(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { layer = source.layer, tag = source.tag, activeSelfValue = source.activeSelfValue };
            map[source] = copy;
            Transform from = source.transform, to = copy.transform;
            map[from] = to;
            to.localPositionValue = from.localPositionValue;
            to.localRotationValue = from.localRotationValue;
            to.localScaleValue = from.localScaleValue;
            foreach (var c in source.components.Skip(1).Where(c => !c.destroyed))
            {
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.go = copy;
                copy.components.Add(nc);
                map[c] = nc;
                Added(nc);
            }
            foreach (Transform child in from)
            {
                var childCopy = CloneTree(child.go, map);
                childCopy.transform.parentValue = to;
                to.children.Add(childCopy.transform);
            }
            return copy;
        }

        /// <summary>Copies what the engine serializes: public or [SerializeField] fields.</summary>
        static void CopySerialized(object from, object to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f)) f.SetValue(to, CloneValue(f.GetValue(from), map));
        }

        static bool Serialized(FieldInfo f) =>
            !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType)
            && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));

        static object CloneValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _: return value;
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(CloneValue(a.GetValue(i), map), i);
                    return array;
                case IList list when value.GetType().IsGenericType:
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) copy.Add(CloneValue(item, map));
                    return copy;
            }
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || !type.IsDefined(typeof(SerializableAttribute), false)) return value;
            var clone = type.IsValueType ? value : Activator.CreateInstance(type, true);
            CopySerialized(value, clone, map);
            return clone;
        }

        // ---- scenes ----

        internal static void ActivateScene(string name)
        {
            if (!scenes.TryGetValue(name, out var build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (var go in objects.Where(g => g.transform.parentValue == null && g.scene != KeptScene && !g.isAsset).ToArray())
                DestroyNow(go);
            activeScene = name;
            Player.Print("scene " + name);
            int first = objects.Count;
            building++;
            build();
            building--;
            foreach (var go in objects.Skip(first).Where(g => g.scene == name).ToArray())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (var c in go.components.ToArray()) Activate(c);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutine(Coroutine co)
        {
            if (co == null) return;
            co.done = true;
            if (co.wait is Coroutine child && child.nested) StopCoroutine(child);
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines)
                if (co.owner == (object)owner) co.done = true;
        }

        static void Step(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext())
                {
                    co.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                co.done = true;
                Debug.LogException(e);
                return;
            }
            var wait = co.routine.Current;
            if (wait is IEnumerator nested && !(wait is CustomYieldInstruction))
            {
                var child = new Coroutine { owner = co.owner, routine = nested, nested = true };
                coroutines.Add(child);
                Step(child);
                wait = child;
            }
            co.wait = wait;
            co.waitFrame = frameCount;
            co.waitTick = tick;
            co.waitFixed = fixedCount;
            co.waitTime = time;
            co.waitRealtime = unscaledTime;
        }

        enum Phase { Fixed, Update, EndOfFrame }

        static bool Ready(Coroutine co, Phase phase)
        {
            switch (co.wait)
            {
                case WaitForFixedUpdate _: return phase == Phase.Fixed && fixedCount > co.waitFixed;
                // End of frame here comes straight after LateUpdate and the coroutines resumed
                // there, since nothing is drawn; Unity resumes these waits after rendering.
                case WaitForEndOfFrame _: return phase == Phase.EndOfFrame && co.waitTick < tick;
                case Coroutine child: return child.done;
                case WaitForSeconds w: return phase == Phase.Update && frameCount > co.waitFrame && time >= co.waitTime + w.seconds;
                case WaitForSecondsRealtime w: return phase == Phase.Update && unscaledTime >= co.waitRealtime + w.waitTime - 1e-5f;
                case CustomYieldInstruction custom: return phase == Phase.Update && frameCount > co.waitFrame && !custom.keepWaiting;
                case AsyncOperation op: return phase == Phase.Update && op.isDone;
                case YieldInstruction y when y.until != null: return phase == Phase.Update && y.until();
                default: return phase == Phase.Update && frameCount > co.waitFrame;
            }
        }

        static void Resume(Phase phase)
        {
            tick++;
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed) { co.done = true; continue; }
                if (Ready(co, phase)) Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- the frame ----

        internal static void Post(Action action, float delay = 0) => posted.Add((unscaledTime + delay, action));

        internal static void Frame()
        {
            frameCount++;
            unscaledTime += FrameTime;
            float delta = FrameTime * timeScale;
            time += delta;
            foreach (var p in posted.Where(p => p.at < unscaledTime).ToArray())
            {
                posted.Remove(p);
                p.action();
            }
            RunStarts();
            while (fixedTime + Time.fixedDeltaTime <= time + 1e-5f)
            {
                fixedTime += Time.fixedDeltaTime;
                fixedCount++;
                inFixedStep = true;
                CallAll("FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
                Resume(Phase.Fixed);
                inFixedStep = false;
            }
            CallAll("Update");
            Resume(Phase.Update);
            DG.Tweening.DOTween.Tick(delta, FrameTime);
            CallAll("LateUpdate");
            Resume(Phase.EndOfFrame);
            foreach (var obj in destroyQueue.ToArray()) DestroyNow(obj);
            destroyQueue.Clear();
            foreach (var op in loads.ToArray())
            {
                op.progress = 0.9f;
                if (!op.allowSceneActivation) continue;
                loads.Remove(op);
                ActivateScene(op.sceneName);
                op.progress = 1f;
                op.isDone = true;
            }
            Input.EndFrame();
        }

        static void RunStarts()
        {
            foreach (var b in pendingStart.ToArray())
            {
                pendingStart.Remove(b);
                if (b.destroyed || b.started || !b.m_Enabled || !b.go.activeInHierarchy) continue;
                b.started = true;
                Send(b, "Start");
            }
        }

        static void CallAll(string name)
        {
            foreach (var b in behaviours.ToArray())
                if (b.started && !b.destroyed && b.m_Enabled && !b.go.isAsset && b.go.activeInHierarchy && Has(b, name)) Send(b, name);
            behaviours.RemoveAll(b => b.destroyed);
        }
    }

    public class YieldInstruction
    {
        internal Func<bool> until;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done, nested;
        internal object wait;
        internal int waitFrame, waitTick, waitFixed;
        internal float waitTime, waitRealtime;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime;
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        /// <summary>
        /// keepWaiting is always false in this stub, unlike Unity, where it stays true until the
        /// real seconds have passed. The wait is timed instead by the player loop, which resumes
        /// the coroutine once unscaled time reaches its start plus waitTime. So an instance polled
        /// by hand ends at once.
        /// </summary>
        public override bool keepWaiting => false;
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}
