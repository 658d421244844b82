// Stand-in for the DOTween tweening plug-in (DG.Tweening). Own code written from the game's calls:
// tweens of values, transforms, materials and UI colours that really run on the player's frame
// clock (scaled, or unscaled with SetUpdate(true)), with delays, eases, loops, ids and targets,
// sequences, callbacks and a yield instruction that waits for completion.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InOutExpo, OutBack, InOutElastic, InOutBounce }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast, FastBeyond360 }

    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal object id, target;
        internal float duration, delay, waited, position;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool independent, started, complete, killed, nested;
        internal TweenCallback onStart, onPlay, onComplete;

        public bool IsActive() => !killed;
        public bool IsComplete() => complete;

        internal float Full => loops < 0 ? float.PositiveInfinity : duration * loops;

        /// <summary>Sets the tween to a time from its start (loops included), starting it on first use.</summary>
        internal void Goto(float time)
        {
            if (!started)
            {
                started = true;
                Startup();
                onStart?.Invoke();
                onPlay?.Invoke();
            }
            int loop = 0;
            float local = duration;
            if (time < Full && duration > 0)
            {
                loop = (int)(time / duration);
                local = time - loop * duration;
            }
            else if (loops > 1) loop = loops - 1;
            Render(loop, local);
        }

        internal virtual void Startup() { }
        internal abstract void Render(int loop, float local);

        internal void Finish()
        {
            complete = true;
            onComplete?.Invoke();
        }

        /// <summary>One frame of a tween that is not inside a sequence.</summary>
        internal void Advance(float scaled, float unscaled)
        {
            float dt = independent ? unscaled : scaled;
            if (waited < delay)
            {
                waited += dt;
                if (waited < delay) return;
                dt = waited - delay;
            }
            position = Mathf.Min(position + dt, Full);
            Goto(position);
            if (position >= Full && !killed)
            {
                Finish();
                killed = true;
            }
        }

        internal static float Evaluate(Ease ease, float t)
        {
            const float c1 = 1.70158f, c3 = c1 + 1;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - Mathf.Cos(t * Mathf.PI / 2);
                case Ease.OutSine: return Mathf.Sin(t * Mathf.PI / 2);
                case Ease.InOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1) / 2;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - Mathf.Pow(-2 * t + 2, 2) / 2;
                case Ease.InOutExpo:
                    return t <= 0 ? 0 : t >= 1 ? 1 : t < 0.5f ? Mathf.Pow(2, 20 * t - 10) / 2 : (2 - Mathf.Pow(2, -20 * t + 10)) / 2;
                case Ease.OutBack: return 1 + c3 * Mathf.Pow(t - 1, 3) + c1 * Mathf.Pow(t - 1, 2);
                case Ease.InOutElastic:
                    const float c5 = 2 * Mathf.PI / 4.5f;
                    return t <= 0 ? 0 : t >= 1 ? 1 : t < 0.5f
                        ? -(Mathf.Pow(2, 20 * t - 10) * Mathf.Sin((20 * t - 11.125f) * c5)) / 2
                        : Mathf.Pow(2, -20 * t + 10) * Mathf.Sin((20 * t - 11.125f) * c5) / 2 + 1;
                case Ease.InOutBounce: return t < 0.5f ? (1 - Bounce(1 - 2 * t)) / 2 : (1 + Bounce(2 * t - 1)) / 2;
                default: return 1 - (1 - t) * (1 - t);
            }
        }

        static float Bounce(float t)
        {
            const float n1 = 7.5625f, d1 = 2.75f;
            if (t < 1 / d1) return n1 * t * t;
            if (t < 2 / d1) return n1 * (t -= 1.5f / d1) * t + 0.75f;
            if (t < 2.5 / d1) return n1 * (t -= 2.25f / d1) * t + 0.9375f;
            return n1 * (t -= 2.625f / d1) * t + 0.984375f;
        }
    }

    public class Tweener : Tween
    {
        readonly Action startup;
        readonly Action<float> apply;

        internal Tweener(Action startup, Action<float> apply, float duration)
        {
            this.startup = startup;
            this.apply = apply;
            this.duration = duration;
        }

        internal override void Startup() => startup?.Invoke();

        internal override void Render(int loop, float local)
        {
            float t = duration > 0 ? local / duration : 1;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1 - t;
            apply(Evaluate(ease, t));
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();
        readonly List<(float at, TweenCallback callback)> callbacks = new List<(float, TweenCallback)>();
        float lastInsert, rendered = -1;

        public Sequence Append(Tween t) => Insert(duration, t);
        public Sequence Join(Tween t) => Insert(lastInsert, t);
        public Sequence AppendInterval(float interval) { duration += interval; return this; }
        public Sequence AppendCallback(TweenCallback callback) { callbacks.Add((duration, callback)); return this; }

        public Sequence Insert(float atPosition, Tween t)
        {
            DOTween.tweens.Remove(t);
            t.nested = true;
            atPosition += t.delay;
            t.delay = 0;
            if (t.loops < 0) t.loops = 1;
            items.Add((atPosition, t));
            lastInsert = atPosition;
            duration = Mathf.Max(duration, atPosition + t.Full);
            return this;
        }

        /// <summary>
        /// The loop number is ignored, so a Yoyo sequence restarts forward instead of playing
        /// backward on odd loops as it does in DOTween.
        /// </summary>
        internal override void Render(int loop, float local)
        {
            foreach (var (at, tween) in items.ToArray())
            {
                // A nested tween that has finished is skipped from then on, so a looping sequence
                // does not replay it, whereas DOTween restarts nested tweens on each loop.
                if (local < at || tween.complete) continue;
                tween.Goto(Mathf.Min(local - at, tween.Full));
                if (local - at >= tween.Full) tween.Finish();
            }
            foreach (var (at, callback) in callbacks.ToArray())
                if (at <= local && at > rendered) callback();
            rendered = local;
        }
    }

    public static class DOTween
    {
        internal static List<Tween> tweens = new List<Tween>();

        internal static void Reset() => tweens = new List<Tween>();

        internal static void Tick(float scaled, float unscaled)
        {
            foreach (var t in tweens.ToArray())
            {
                if (t.killed) continue;
                try { t.Advance(scaled, unscaled); }
                catch (Exception e)
                {
                    t.killed = true;
                    UnityEngine.Debug.LogException(e);
                }
            }
            tweens.RemoveAll(t => t.killed);
        }

        internal static T Add<T>(T t) where T : Tween
        {
            tweens.Add(t);
            return t;
        }

        static Tweener Make<T>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            T from = default;
            return Add(new Tweener(() => from = getter(), t => setter(lerp(from, endValue, t)), duration));
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            Make(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t);
        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration) =>
            Make(getter, setter, endValue, duration, (a, b, t) => (int)Math.Round(a + (b - a) * t));
        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration) =>
            Make(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t);
        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            Make(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t);
        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) =>
            Make(getter, setter, endValue, duration, (a, b, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t));

        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration) =>
            Make(() => getter().a, a => { var c = getter(); c.a = a; setter(c); }, endValue, duration, (a, b, t) => a + (b - a) * t);

        public static Sequence Sequence() => Add(new Sequence());

        /// <summary>Kills the running tweens with that id or target; returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
                if (!t.killed && (Equals(t.id, targetOrId) || t.target != null && ReferenceEquals(t.target, targetOrId)))
                {
                    if (complete)
                    {
                        t.Goto(t.Full);
                        t.Finish();
                    }
                    t.killed = true;
                    n++;
                }
            return n;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.independent = isIndependentUpdate; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween { t.onPlay = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T Play<T>(this T t) where T : Tween => t;

        public static YieldInstruction WaitForCompletion(this Tween t) => new TweenWait(t);

        sealed class TweenWait : YieldInstruction
        {
            public TweenWait(Tween t) => until = () => t.killed || t.complete;
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener On(object target, Tweener t) { t.target = target; return t; }

        static Tweener Axis(Transform t, DOGetter<Vector3> get, DOSetter<Vector3> set, int axis, float end, float duration) =>
            On(t, DOTween.To(() => get()[axis], v => { var p = get(); p[axis] = v; set(p); }, end, duration));

        /// <summary>
        /// The snapping flag is ignored throughout this stub, whereas DOTween rounds the tweened
        /// values to whole numbers when it is true.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            On(t, DOTween.To(() => t.position, v => t.position = v, endValue, duration));
        public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false) =>
            Axis(t, () => t.position, v => t.position = v, 0, endValue, duration);
        public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false) =>
            Axis(t, () => t.position, v => t.position = v, 1, endValue, duration);
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            On(t, DOTween.To(() => t.localPosition, v => t.localPosition = v, endValue, duration));
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false) =>
            Axis(t, () => t.localPosition, v => t.localPosition = v, 0, endValue, duration);
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false) =>
            Axis(t, () => t.localPosition, v => t.localPosition = v, 1, endValue, duration);
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            On(t, DOTween.To(() => t.localScale, v => t.localScale = v, endValue, duration));
        public static Tweener DOScale(this Transform t, float endValue, float duration) => t.DOScale(Vector3.one * endValue, duration);

        /// <summary>
        /// The rotate mode is ignored and Quaternion.Lerp always takes the shortest way, so
        /// FastBeyond360 never spins past a full turn here, unlike in DOTween.
        /// </summary>
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Quaternion from = Quaternion.identity, to = Quaternion.Euler(endValue);
            return On(t, DOTween.Add(new Tweener(() => from = t.localRotation, v => t.localRotation = Quaternion.Lerp(from, to, v), duration)));
        }

        /// <summary>
        /// Returns a single Tweener here, whereas DOTween's DOJump returns a Sequence.
        /// </summary>
        public static Tweener DOJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            Vector3 from = Vector3.zero;
            return On(t, DOTween.Add(new Tweener(() => from = t.position, v =>
                t.position = Vector3.LerpUnclamped(from, endValue, v) + Vector3.up * jumpPower * Mathf.Abs(Mathf.Sin(Mathf.PI * numJumps * v)), duration)));
        }

        /// <summary>Shakes around the start, fading out, and ends where it began.</summary>
        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            Vector3 from = Vector3.zero;
            return On(t, DOTween.Add(new Tweener(() => from = t.localPosition, v =>
            {
                float fade = fadeOut ? 1 - v : 1, phase = v * vibrato * 2 * Mathf.PI;
                t.localPosition = v >= 1 ? from : from + new Vector3(Mathf.Sin(phase), Mathf.Cos(phase * 1.3f), 0) * strength * fade;
            }, duration) { ease = Ease.Linear }));
        }

        /// <summary>
        /// Randomness is ignored and only the z angle is shaken, in a fixed sine pattern, whereas
        /// DOTween randomizes the shake.
        /// </summary>
        public static Tweener DOShakeRotation(this Transform t, float duration, float strength = 90, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            Quaternion from = Quaternion.identity;
            return On(t, DOTween.Add(new Tweener(() => from = t.localRotation, v =>
            {
                float fade = fadeOut ? 1 - v : 1;
                t.localRotation = v >= 1 ? from : from * Quaternion.Euler(0, 0, Mathf.Sin(v * vibrato * 2 * Mathf.PI) * strength * fade);
            }, duration) { ease = Ease.Linear }));
        }

        public static Tweener DOColor(this Material m, Color endValue, float duration) =>
            On(m, DOTween.To(() => m.color, v => m.color = v, endValue, duration));
        public static Tweener DOColor(this Graphic g, Color endValue, float duration) =>
            On(g, DOTween.To(() => g.color, v => g.color = v, endValue, duration));

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
        public static int DOKill(this Material target, bool complete = false) => DOTween.Kill(target, complete);
    }
}
