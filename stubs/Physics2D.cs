// Stand-in for Unity's 2D physics queries and contacts, CharacterController, Camera and Screen. Not
// the engine: contacts come from the colliders' bounds, with no forces and no solving.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;
        public bool isTrigger;

        internal Vector3 World(Vector2 p) { return transform.position + transform.rotation * (Vector3)(p + offset); }
        internal abstract Vector2[] Outline();
        internal bool Live { get { return enabled && this && gameObject.activeInHierarchy; } }

        internal void Bounds(out Vector2 min, out Vector2 max)
        {
            Vector2[] o = Outline();
            min = new Vector2(o.Min(p => p.x), o.Min(p => p.y));
            max = new Vector2(o.Max(p => p.x), o.Max(p => p.y));
        }

        /// <summary>
        /// Tests the axis-aligned bounds of the outline, so a rotated box also counts points
        /// outside its shape, unlike Unity, which tests the shape itself.
        /// </summary>
        public virtual bool OverlapPoint(Vector2 point)
        {
            Vector2 min, max;
            Bounds(out min, out max);
            return point.x >= min.x && point.x <= max.x && point.y >= min.y && point.y <= max.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2[] Outline()
        {
            float w = size.x / 2, h = size.y / 2;
            return new[] { World(new Vector2(-w, -h)), World(new Vector2(w, -h)), World(new Vector2(w, h)), World(new Vector2(-w, h)) }.Select(v => (Vector2)v).ToArray();
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector2[] Outline()
        {
            Vector2 c = World(new Vector2(0, 0));
            return new[] { c - new Vector2(radius, radius), c + new Vector2(radius, radius) };
        }
        public override bool OverlapPoint(Vector2 point) { return (point - (Vector2)World(new Vector2(0, 0))).magnitude <= radius; }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];
        internal override Vector2[] Outline() { return points.Select(p => (Vector2)World(p)).ToArray(); }

        /// <summary>Tests the point against the outline, by the crossing rule.</summary>
        public override bool OverlapPoint(Vector2 point)
        {
            Vector2[] o = Outline();
            bool inside = false;
            for (int i = 0, j = o.Length - 1; i < o.Length; j = i++)
                if ((o[i].y > point.y) != (o[j].y > point.y) && point.x < (o[j].x - o[i].x) * (point.y - o[i].y) / (o[j].y - o[i].y) + o[i].x)
                    inside = !inside;
            return inside;
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };
        internal override Vector2[] Outline() { return points.Select(p => (Vector2)World(p)).ToArray(); }
    }

    public class Collision2D
    {
        public Collider2D collider;
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        public static bool queriesHitTriggers = true;
        static readonly HashSet<(Collider2D, Collider2D)> ignored = new HashSet<(Collider2D, Collider2D)>();
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        static HashSet<Collider2D> underMouse = new HashSet<Collider2D>();

        public static void IgnoreCollision(Collider2D a, Collider2D b) { ignored.Add((a, b)); ignored.Add((b, a)); }

        internal static void Reset() { ignored.Clear(); contacts.Clear(); underMouse.Clear(); }

        static IEnumerable<Collider2D> All()
        {
            return GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();
        }


        /// <summary>Finds the contacts that ended or began and sends their messages, exits first; mouse enter and exit too.</summary>
        internal static void Step()
        {
            List<Collider2D> all = All().ToList();
            Vector2[] min = new Vector2[all.Count], max = new Vector2[all.Count];
            for (int i = 0; i < all.Count; i++) all[i].Bounds(out min[i], out max[i]);
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            // Any overlapping pair counts; Unity also needs a Rigidbody2D on one side and sends
            // Stay messages, which this stub never does.
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                    if (min[i].x <= max[j].x && min[j].x <= max[i].x && min[i].y <= max[j].y && min[j].y <= max[i].y
                        && !ReferenceEquals(all[i].gameObject, all[j].gameObject) && !ignored.Contains((all[i], all[j])))
                        now.Add((all[i], all[j]));
            Report(contacts.Where(p => !now.Contains(p)).ToList(), false);
            Report(now.Where(p => !contacts.Contains(p)).ToList(), true);
            contacts = now;

            Camera cam = Camera.main;
            if (cam == null) return;
            Vector2 mouse = cam.ScreenToWorldPoint(Input.mousePosition);
            HashSet<Collider2D> over = new HashSet<Collider2D>(all.Where(c => c.OverlapPoint(mouse)));
            foreach (Collider2D c in over.Where(c => !underMouse.Contains(c))) Engine.SendToObject(c.gameObject, "OnMouseEnter");
            foreach (Collider2D c in underMouse.Where(c => !over.Contains(c) && c)) Engine.SendToObject(c.gameObject, "OnMouseExit");
            underMouse = over;
        }

        static void Report(List<(Collider2D, Collider2D)> pairs, bool entering)
        {
            foreach (var pair in pairs)
            {
                bool trigger = pair.Item1.isTrigger || pair.Item2.isTrigger;
                string message = (trigger ? "OnTrigger" : "OnCollision") + (entering ? "Enter2D" : "Exit2D");
                Deliver(pair.Item1, pair.Item2, message, trigger, entering);
                Deliver(pair.Item2, pair.Item1, message, trigger, entering);
            }
        }

        static void Deliver(Collider2D self, Collider2D other, string message, bool trigger, bool entering)
        {
            if (entering && !(self.Live && other.Live)) return;
            if (!self) return;
            Engine.SendToObject(self.gameObject, message, trigger ? (object)other : new Collision2D { collider = other });
        }

        /// <summary>
        /// Hits every layer here; Unity's default mask leaves out the Ignore Raycast layer.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) { return Raycast(origin, direction, distance, ~0); }

        /// <summary>The nearest collider on the ray, leaving out colliders that hold the origin and, unless queriesHitTriggers, triggers.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            // Tests the ray against each collider's axis-aligned bounds, not its shape; Unity by
            // default also reports colliders that hold the origin, at distance zero.
            RaycastHit2D best = new RaycastHit2D { distance = float.MaxValue };
            if (direction.magnitude < 1e-6f) return new RaycastHit2D();
            Vector2 d = direction * (1 / direction.magnitude);
            foreach (Collider2D c in All())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || (c.isTrigger && !queriesHitTriggers) || c.OverlapPoint(origin)) continue;
                Vector2 min, max;
                c.Bounds(out min, out max);
                float t;
                if (Slab(origin, d, min, max, out t) && t <= distance && t < best.distance) best = new RaycastHit2D { collider = c, distance = t };
            }
            return best.collider == null ? new RaycastHit2D() : best;
        }

        static bool Slab(Vector2 o, Vector2 d, Vector2 min, Vector2 max, out float t)
        {
            float near = 0, far = float.MaxValue;
            t = 0;
            float[] os = { o.x, o.y }, ds = { d.x, d.y }, mins = { min.x, min.y }, maxs = { max.x, max.y };
            for (int i = 0; i < 2; i++)
            {
                if (Math.Abs(ds[i]) < 1e-9f)
                {
                    if (os[i] < mins[i] || os[i] > maxs[i]) return false;
                    continue;
                }
                float a = (mins[i] - os[i]) / ds[i], b = (maxs[i] - os[i]) / ds[i];
                near = Math.Max(near, Math.Min(a, b));
                far = Math.Min(far, Math.Max(a, b));
            }
            t = near;
            return near <= far;
        }
    }

    public class CharacterController : Component
    {
        public bool enabled = true;
        /// <summary>
        /// Moves straight through colliders and returns nothing, unlike Unity, which slides along
        /// them and returns collision flags.
        /// </summary>
        public void Move(Vector3 motion) { if (enabled) transform.position += motion; }
    }

    public static class Screen
    {
        public static bool fullScreen;
        /// <summary>
        /// Fixed sizes that a host may set; Unity reports the real screen.
        /// </summary>
        public static int width = 1280, height = 720;
    }

    /// <summary>An orthographic camera.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        /// <summary>
        /// Takes the first camera on any active object, with no tag or enabled check; Unity returns
        /// the first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { return FindObjectOfType<Camera>(); } }
        public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } }
        float HalfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / (2 * HalfWidth) + 0.5f, (p.y - c.y) / (2 * orthographicSize) + 0.5f, p.z - c.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (v.x - 0.5f) * 2 * HalfWidth, c.y + (v.y - 0.5f) * 2 * orthographicSize, c.z + v.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z)); }
    }
}
