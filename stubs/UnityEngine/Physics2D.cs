// Stand-in for the Unity engine's 2D physics (UnityEngine.Physics2D and its components). Not the
// engine's physics: a small simulation of what the game needs. Dynamic bodies with circle
// colliders move by their velocity each fixed step and bounce without loss off solid circles and
// boxes that have no dynamic body; triggers let them through. Enter, stay and exit messages go to
// the collider's object and to its body's object. Ray and circle casts and overlap queries look at
// every live collider on the layers asked for.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        /// <summary>
        /// A kinematic body is not moved at all in this stub, since Moving is false for it. Unity
        /// moves kinematic bodies by their velocity.
        /// </summary>
        public bool isKinematic;
        public bool simulated = true;
        /// <summary>
        /// No step of this stub's simulation reads this, so bodies keep a constant velocity between
        /// bounces. Unity adds gravity scaled by this value.
        /// </summary>
        public float gravityScale = 1;

        internal bool Moving => simulated && !isKinematic;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        internal Vector2 Center => transform.TransformPoint(offset);
        internal abstract bool Overlaps(Vector2 center, float radius, out Vector2 normal, out float depth, out Vector2 point);
        internal abstract bool Contains(Vector2 p);
        internal abstract bool Cast(Vector2 origin, Vector2 dir, float radius, out float t, out Vector2 normal);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius
        {
            get { var s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); }
        }

        internal override bool Overlaps(Vector2 c, float r, out Vector2 normal, out float depth, out Vector2 point)
        {
            Vector2 me = Center, d = c - me;
            float dist = d.magnitude, reach = r + WorldRadius;
            normal = dist > 1e-6f ? d / dist : Vector2.up;
            depth = reach - dist;
            point = me + normal * WorldRadius;
            return dist < reach;
        }

        internal override bool Contains(Vector2 p) => (p - Center).sqrMagnitude <= WorldRadius * WorldRadius;

        internal override bool Cast(Vector2 o, Vector2 dir, float r, out float t, out Vector2 normal) =>
            Physics2D.RayCircle(o, dir, Center, WorldRadius + r, out t, out normal);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        Vector2 Half { get { var s = transform.lossyScale; return new Vector2(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y)) * 0.5f; } }
        Vector2 AxisX { get { Vector2 r = transform.right; return r.sqrMagnitude > 1e-8f ? r.normalized : Vector2.right; } }
        Vector2 ToLocal(Vector2 p) { var d = p - Center; var ax = AxisX; return new Vector2(Vector2.Dot(d, ax), Vector2.Dot(d, new Vector2(-ax.y, ax.x))); }
        Vector2 ToWorldDir(Vector2 v) { var ax = AxisX; return ax * v.x + new Vector2(-ax.y, ax.x) * v.y; }

        internal override bool Overlaps(Vector2 c, float r, out Vector2 normal, out float depth, out Vector2 point)
        {
            Vector2 h = Half, p = ToLocal(c);
            var closest = new Vector2(Mathf.Clamp(p.x, -h.x, h.x), Mathf.Clamp(p.y, -h.y, h.y));
            Vector2 n;
            if (Mathf.Abs(p.x) <= h.x && Mathf.Abs(p.y) <= h.y)
            {
                float px = h.x - Mathf.Abs(p.x), py = h.y - Mathf.Abs(p.y);
                if (px < py) { n = new Vector2(Mathf.Sign(p.x), 0); depth = px + r; closest.x = Mathf.Sign(p.x) * h.x; }
                else { n = new Vector2(0, Mathf.Sign(p.y)); depth = py + r; closest.y = Mathf.Sign(p.y) * h.y; }
            }
            else
            {
                var d = p - closest;
                float dist = d.magnitude;
                n = d / dist;
                depth = r - dist;
            }
            normal = ToWorldDir(n);
            point = Center + ToWorldDir(closest);
            return depth > 0;
        }

        internal override bool Contains(Vector2 p)
        {
            Vector2 h = Half, l = ToLocal(p);
            return Mathf.Abs(l.x) <= h.x && Mathf.Abs(l.y) <= h.y;
        }

        /// <summary>A circle of radius r swept along the ray against the box rounded by r.</summary>
        internal override bool Cast(Vector2 o, Vector2 dir, float r, out float t, out Vector2 normal)
        {
            Vector2 h = Half, lo = ToLocal(o), ld = ToLocal(o + dir) - lo;
            normal = Vector2.zero;
            t = float.PositiveInfinity;
            if (Mathf.Abs(lo.x) <= h.x + r && Mathf.Abs(lo.y) <= h.y + r
                && (Mathf.Abs(lo.x) <= h.x || Mathf.Abs(lo.y) <= h.y || Corner(lo, h, r, out _)))
            {
                t = 0;
                normal = -dir;
                return true;
            }
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            Vector2 nMin = Vector2.zero;
            for (int axis = 0; axis < 2; axis++)
            {
                float oa = axis == 0 ? lo.x : lo.y, da = axis == 0 ? ld.x : ld.y, ha = (axis == 0 ? h.x : h.y) + r;
                if (Mathf.Abs(da) < 1e-9f)
                {
                    if (Mathf.Abs(oa) > ha) return false;
                    continue;
                }
                float t1 = (-ha - oa) / da, t2 = (ha - oa) / da, sign = -1;
                if (t1 > t2) { (t1, t2) = (t2, t1); sign = 1; }
                if (t1 > tMin) { tMin = t1; nMin = axis == 0 ? new Vector2(sign, 0) : new Vector2(0, sign); }
                tMax = Mathf.Min(tMax, t2);
                if (tMin > tMax) return false;
            }
            if (tMin < 0) return false;
            var hit = lo + ld * tMin;
            if (Mathf.Abs(hit.x) > h.x && Mathf.Abs(hit.y) > h.y)
            {
                var corner = new Vector2(Mathf.Sign(hit.x) * h.x, Mathf.Sign(hit.y) * h.y);
                if (!Physics2D.RayCircle(lo, ld, corner, r, out tMin, out nMin)) return false;
            }
            t = tMin;
            normal = ToWorldDir(nMin);
            return true;
        }

        static bool Corner(Vector2 p, Vector2 h, float r, out Vector2 corner)
        {
            corner = new Vector2(Mathf.Sign(p.x) * h.x, Mathf.Sign(p.y) * h.y);
            return (p - corner).sqrMagnitude <= r * r;
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
        public Vector2 normal;
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; }
        public Vector2 relativeVelocity { get; internal set; }
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
        public Transform transform => gameObject.transform;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public Vector2 centroid { get; internal set; }
        public float distance { get; internal set; }
        public Rigidbody2D rigidbody => collider != null ? collider.attachedRigidbody : null;
        public Transform transform => rigidbody != null ? rigidbody.transform : collider != null ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public struct LayerMask
    {
        static string[] names;
        int mask;

        static LayerMask() => Reset();
        internal static void Reset() => names = new[] { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" }
            .Concat(Enumerable.Repeat<string>(null, 26)).ToArray();
        internal static void SetName(int layer, string name) => names[layer] = name;

        public int value { get => mask; set => mask = value; }
        public static implicit operator int(LayerMask m) => m.mask;
        public static implicit operator LayerMask(int m) => new LayerMask { mask = m };
        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = -1;

        class Contact
        {
            public bool trigger;
            public Vector2 point, normal, velocity;
        }

        static HashSet<(Collider2D, Collider2D)> ignoredPairs;
        static HashSet<(int, int)> ignoredLayers;
        static Dictionary<(Collider2D, Collider2D), Contact> touching;

        static Physics2D() => Reset();

        internal static void Reset()
        {
            ignoredPairs = new HashSet<(Collider2D, Collider2D)>();
            ignoredLayers = new HashSet<(int, int)>();
            touching = new Dictionary<(Collider2D, Collider2D), Contact>();
        }

        public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore = true)
        {
            if (ignore) { ignoredPairs.Add((a, b)); ignoredPairs.Add((b, a)); }
            else { ignoredPairs.Remove((a, b)); ignoredPairs.Remove((b, a)); }
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) { ignoredLayers.Add((layer1, layer2)); ignoredLayers.Add((layer2, layer1)); }
            else { ignoredLayers.Remove((layer1, layer2)); ignoredLayers.Remove((layer2, layer1)); }
        }

        static Collider2D[] Live(int mask) => Object.FindObjectsOfType<Collider2D>()
            .Where(c => c.enabled && (mask & 1 << c.gameObject.layer) != 0).ToArray();

        static bool Interacts(Collider2D a, Collider2D b) =>
            !ignoredPairs.Contains((a, b)) && !ignoredLayers.Contains((a.gameObject.layer, b.gameObject.layer));

        // ---- the fixed step ----

        internal static void Simulate(float dt)
        {
            var colliders = Live(AllLayers);
            var bodyOf = colliders.ToDictionary(c => c, c => c.attachedRigidbody);
            var now = new Dictionary<(Collider2D, Collider2D), Contact>();
            foreach (var body in Object.FindObjectsOfType<Rigidbody2D>().Where(b => b.Moving))
            {
                // Only this body's circle colliders are tested, and the loop below skips colliders
                // that belong to another moving body. So two dynamic bodies pass through each
                // other, and box colliders on a dynamic body never hit anything, unlike Unity,
                // which collides both.
                var own = colliders.OfType<CircleCollider2D>().Where(c => bodyOf[c] == body).ToArray();
                float reach = own.Length > 0 ? own.Min(c => c.WorldRadius) * 0.5f : float.PositiveInfinity;
                int steps = Mathf.Clamp(Mathf.CeilToInt(body.velocity.magnitude * dt / Mathf.Max(reach, 1e-3f)), 1, 50);
                for (int s = 0; s < steps; s++)
                {
                    var tr = body.transform;
                    tr.position += (Vector3)(body.velocity * (dt / steps));
                    foreach (var a in own)
                        foreach (var b in colliders)
                        {
                            var other = bodyOf[b];
                            if (other == body || other != null && other.Moving || a.destroyed || b.destroyed || !Interacts(a, b)) continue;
                            if (!b.Overlaps(a.Center, a.WorldRadius, out var n, out var depth, out var point)) continue;
                            bool trigger = a.isTrigger || b.isTrigger;
                            if (!now.ContainsKey((a, b))) now[(a, b)] = new Contact { trigger = trigger, point = point, normal = n, velocity = body.velocity };
                            if (trigger) continue;
                            tr.position += (Vector3)(n * depth);
                            float along = Vector2.Dot(body.velocity, n);
                            // Reflects the velocity along the normal with no loss, unlike Unity,
                            // whose default physics material has zero bounciness and so stops
                            // motion into the surface.
                            if (along < 0) body.velocity -= 2 * along * n;
                        }
                }
            }
            var before = touching;
            touching = now;
            foreach (var pair in now)
            {
                bool was = before.TryGetValue(pair.Key, out var old) && old.trigger == pair.Value.trigger;
                Notify(pair.Key.Item1, pair.Key.Item2, pair.Value, was ? "Stay2D" : "Enter2D");
            }
            foreach (var pair in before)
                if (!now.TryGetValue(pair.Key, out var c) || c.trigger != pair.Value.trigger)
                    Notify(pair.Key.Item1, pair.Key.Item2, pair.Value, "Exit2D");
        }

        static void Notify(Collider2D a, Collider2D b, Contact c, string what)
        {
            if (a.destroyed || b.destroyed) return;
            if (c.trigger)
            {
                Send(a, "OnTrigger" + what, b);
                Send(b, "OnTrigger" + what, a);
                return;
            }
            var contact = new[] { new ContactPoint2D { point = c.point, normal = c.normal } };
            Send(a, "OnCollision" + what, new Collision2D { collider = b, otherCollider = a, rigidbody = b.attachedRigidbody, contacts = contact, relativeVelocity = c.velocity });
            Send(b, "OnCollision" + what, new Collision2D { collider = a, otherCollider = b, rigidbody = a.attachedRigidbody, contacts = contact, relativeVelocity = -c.velocity });
        }

        static void Send(Collider2D to, string message, object arg)
        {
            PlayerLoop.SendToObject(to.gameObject, message, arg);
            var body = to.attachedRigidbody;
            if (body != null && body.gameObject != to.gameObject) PlayerLoop.SendToObject(body.gameObject, message, arg);
        }

        // ---- queries ----

        internal static bool RayCircle(Vector2 o, Vector2 d, Vector2 center, float r, out float t, out Vector2 normal)
        {
            var m = o - center;
            float b = Vector2.Dot(m, d), c = m.sqrMagnitude - r * r, dd = d.sqrMagnitude;
            t = 0;
            normal = -d.normalized;
            if (c <= 0) return true;
            float disc = b * b - dd * c;
            if (b > 0 || disc < 0) return false;
            t = (-b - Mathf.Sqrt(disc)) / dd;
            normal = (o + d * t - center).normalized;
            return true;
        }

        static IEnumerable<RaycastHit2D> Cast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
        {
            var dir = direction.normalized;
            foreach (var c in Live(layerMask))
                if (c.Cast(origin, dir, radius, out var t, out var n) && t <= distance)
                {
                    var centroid = origin + dir * t;
                    yield return new RaycastHit2D
                    {
                        collider = c, distance = t, normal = n, centroid = centroid, point = centroid - n * radius
                    };
                }
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Cast(origin, 0, direction, distance, layerMask).OrderBy(h => h.distance).FirstOrDefault();

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Cast(origin, 0, direction, distance, layerMask).OrderBy(h => h.distance).ToArray();

        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Cast(origin, radius, direction, distance, layerMask).OrderBy(h => h.distance).FirstOrDefault();

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers) =>
            Live(layerMask).FirstOrDefault(c => c.Overlaps(point, radius, out _, out _, out _));

        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers) =>
            Live(layerMask).FirstOrDefault(c => c.Contains(point));
    }
}
