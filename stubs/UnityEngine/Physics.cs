// Stand-in for the Unity 3.x engine (UnityEngine): colliders, rigidbodies, layer masks and
// Physics.RaycastAll against the enabled BoxColliders of active objects (the game's touch picking).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's colliders and raycasts, but only BoxCollider ever answers a ray, through a
    /// slab test in its own space. Physics.RaycastAll tests the enabled colliders of active objects
    /// whose layer is in the mask.
    /// </summary>
    public abstract class Collider : Component
    {
        internal bool enabledSelf = true;
        public bool enabled { get { return enabledSelf; } set { enabledSelf = value; } }
        public bool isTrigger;
        public Rigidbody attachedRigidbody
        {
            get { for (Transform t = transform; t != null; t = t.parent) { var r = t.GetComponent<Rigidbody>(); if (r != null) return r; } return null; }
        }
        internal virtual bool Raycast(Vector3 origin, Vector3 dir, out float distance) { distance = 0; return false; }
        public Bounds bounds { get { return WorldBounds(); } }
        internal abstract Bounds WorldBounds();
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        // The ray in the box's own space, then the slab test.
        internal override bool Raycast(Vector3 origin, Vector3 dir, out float distance)
        {
            distance = 0;
            // a box with no area facing the ray (no size or scale across it) is not hit; a flat one is, across its plane
            Vector3 extent = Vector3.Scale(size, transform.lossyScale), along = Quaternion.Inverse(transform.rotation) * dir;
            for (int i = 0; i < 3; i++)
                if (extent[i] == 0 && (Mathf.Abs(along[i]) < 1e-6f || extent[(i + 1) % 3] == 0 || extent[(i + 2) % 3] == 0)) return false;
            Vector3 o = transform.InverseTransformPoint(origin) - center, far = transform.InverseTransformPoint(origin + dir) - center;
            Vector3 d = far - o;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float half = Mathf.Abs(size[i]) / 2;
                if (Mathf.Abs(d[i]) < 1e-9f) { if (o[i] < -half || o[i] > half) return false; continue; }
                float t1 = (-half - o[i]) / d[i], t2 = (half - o[i]) / d[i];
                tmin = Mathf.Max(tmin, Mathf.Min(t1, t2));
                tmax = Mathf.Min(tmax, Mathf.Max(t1, t2));
            }
            if (tmax < tmin || tmax < 0) return false;
            distance = Mathf.Max(tmin, 0) * dir.magnitude;
            return true;
        }

        internal Vector3[] Corners()
        {
            var list = new Vector3[8];
            for (int i = 0; i < 8; i++)
                list[i] = transform.TransformPoint(center + Vector3.Scale(size / 2, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1)));
            return list;
        }

        internal override Bounds WorldBounds()
        {
            var c = Corners();
            var b = new Bounds(c[0], Vector3.zero);
            foreach (var p in c) b.Encapsulate(p);
            return b;
        }

        // Separating axes in the XY plane (the game's boxes turn about Z only), plus the Z ranges, on both boxes' corners.
        internal static bool Overlap(Vector3[] a, Vector3[] b, BoxCollider boxA, BoxCollider boxB)
        {
            if (a.Max(p => p.z) < b.Min(p => p.z) || b.Max(p => p.z) < a.Min(p => p.z)) return false;
            var axes = new List<Vector2>();
            foreach (var box in new[] { boxA, boxB })
            {
                axes.Add(box.transform.TransformDirection(Vector3.right));
                axes.Add(box.transform.TransformDirection(Vector3.up));
            }
            foreach (Vector2 axis in axes)
            {
                if (axis.sqrMagnitude < 1e-9f) continue;
                float amin = a.Min(p => Vector2.Dot(p, axis)), amax = a.Max(p => Vector2.Dot(p, axis));
                float bmin = b.Min(p => Vector2.Dot(p, axis)), bmax = b.Max(p => Vector2.Dot(p, axis));
                if (amax < bmin || bmax < amin) return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Has no members here, unlike Unity's, which simulates mass and velocity; it serves only as
    /// the body that attachedRigidbody finds up the parent chain.
    /// </summary>
    public class Rigidbody : Component
    {
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public struct Bounds
    {
        public Vector3 center, extents;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size / 2; }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }
        public void Encapsulate(Vector3 p)
        {
            Vector3 lo = Vector3.Min(min, p), hi = Vector3.Max(max, p);
            center = (lo + hi) / 2; extents = (hi - lo) / 2;
        }
    }

    public static class Physics
    {
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in Engine.Live().Where(g => g.activeSelf && (layerMask & (1 << g.layer)) != 0).SelectMany(g => g.components).OfType<Collider>())
                if (c.enabled && c.Raycast(origin, direction.normalized, out float d) && d <= distance)
                    hits.Add(new RaycastHit { collider = c, point = origin + direction.normalized * d, distance = d });
            return hits.ToArray();
        }
    }

    public struct LayerMask
    {
        int mask;
        /// <summary>The project's layer names (Unity's tag manager settings); the host fills it for the game's scene.</summary>
        public static readonly string[] Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };
        public int value { get { return mask; } set { mask = value; } }
        public static implicit operator int(LayerMask m) { return m.mask; }
        public static implicit operator LayerMask(int i) { return new LayerMask { mask = i }; }
        public static int NameToLayer(string name) { return string.IsNullOrEmpty(name) ? -1 : System.Array.IndexOf(Names, name); }
        public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? Names[layer] : ""; }
    }
}
