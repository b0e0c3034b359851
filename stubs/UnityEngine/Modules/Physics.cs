// Stand-in for Unity's physics modules: colliders and bodies hold their values; point, ray and sphere queries test the live box colliders (no simulation, no contact messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Ray
    {
        private Vector3 _direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            _direction = direction.normalized;
        }

        public Vector3 origin { get; set; }
        public Vector3 direction { get => _direction; set => _direction = value.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public struct RaycastHit2D
    {
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }
        public Collider2D collider { get; set; }

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider != null ? collider.gameObject : null;
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
    }

    public abstract class Collider : Component
    {
        internal static readonly List<Collider> all = new List<Collider>();

        protected Collider()
        {
            lock (all) all.Add(this);
        }

        public bool enabled = true;
        public bool isTrigger;

        public abstract Bounds bounds { get; }

        internal bool Usable(int layerMask)
            => enabled && gameObject.activeInHierarchy && (layerMask & (1 << gameObject.layer)) != 0;

        internal static List<Collider> Live()
        {
            lock (all)
            {
                all.RemoveAll(c => c == null);
                return new List<Collider>(all);
            }
        }
    }

    /// <summary>A box around the object's position, scaled with it; queries treat it as axis-aligned.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector3 c = transform.TransformPoint(center);
                return new Bounds(c, new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)));
            }
        }
    }

    public abstract class Collider2D : Behaviour
    {
        internal static readonly List<Collider2D> all = new List<Collider2D>();

        protected Collider2D()
        {
            lock (all) all.Add(this);
        }

        public bool isTrigger;
        public Vector2 offset;

        public abstract Bounds bounds { get; }

        internal static List<Collider2D> Live()
        {
            lock (all)
            {
                all.RemoveAll(c => c == null);
                return new List<Collider2D>(all);
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector3 c = transform.TransformPoint(new Vector3(offset.x, offset.y, 0f));
                return new Bounds(new Vector3(c.x, c.y, transform.position.z), new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), 0f));
            }
        }
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            Vector3 dir = direction.normalized;
            foreach (Collider c in Collider.Live())
            {
                if (!c.Usable(layerMask)) continue;
                // A ray that starts inside a box gives tmin 0 from RayBox and so counts as a hit
                // at distance 0, unlike Unity's Physics.Raycast, which does not detect colliders
                // whose inside the ray starts from.
                if (RayBox(origin, dir, c.bounds, out float d) && d <= maxDistance && (!found || d < hitInfo.distance))
                {
                    found = true;
                    // The normal is always the reverse of the ray direction, unlike Unity, which
                    // reports the surface normal of the face that was hit.
                    hitInfo = new RaycastHit { collider = c, distance = d, point = origin + dir * d, normal = -dir };
                }
            }
            return found;
        }

        /// <summary>The enabled colliders of active objects in the layers whose bounds touch the sphere.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            List<Collider> r = new List<Collider>();
            foreach (Collider c in Collider.Live())
            {
                if (!c.Usable(layerMask)) continue;
                Vector3 p = c.bounds.ClosestPoint(position);
                if ((p - position).sqrMagnitude <= radius * radius) r.Add(c);
            }
            return r.ToArray();
        }

        private static bool RayBox(Vector3 o, Vector3 d, Bounds b, out float dist)
        {
            float tmin = 0f, tmax = float.PositiveInfinity;
            Vector3 min = b.min, max = b.max;
            for (int i = 0; i < 3; i++)
            {
                float oi = o[i], di = d[i];
                if (Mathf.Abs(di) < 1e-8f)
                {
                    if (oi < min[i] || oi > max[i]) { dist = 0f; return false; }
                    continue;
                }
                float t1 = (min[i] - oi) / di, t2 = (max[i] - oi) / di;
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                tmin = Mathf.Max(tmin, t1);
                tmax = Mathf.Min(tmax, t2);
                if (tmin > tmax) { dist = 0f; return false; }
            }
            dist = tmin;
            return true;
        }
    }

    public static class Physics2D
    {
        /// <summary>Tests the enabled 2D box colliders of active objects in the layers along the ray (a zero direction is a point test).</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D best = default(RaycastHit2D);
            Vector2 dir = direction.sqrMagnitude > 0f ? direction.normalized : Vector2.zero;
            foreach (Collider2D c in Collider2D.Live())
            {
                if (!c.isActiveAndEnabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Bounds b = c.bounds;
                float d = -1f;
                if (dir == Vector2.zero)
                {
                    if (origin.x >= b.min.x && origin.x <= b.max.x && origin.y >= b.min.y && origin.y <= b.max.y) d = 0f;
                }
                else
                {
                    float tmin = 0f, tmax = distance;
                    bool miss = false;
                    for (int i = 0; i < 2 && !miss; i++)
                    {
                        float oi = origin[i], di = dir[i], lo = b.min[i], hi = b.max[i];
                        if (Mathf.Abs(di) < 1e-8f) { miss = oi < lo || oi > hi; continue; }
                        float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                        if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                        tmin = Mathf.Max(tmin, t1);
                        tmax = Mathf.Min(tmax, t2);
                        miss = tmin > tmax;
                    }
                    if (!miss) d = tmin;
                }
                if (d >= 0f && (best.collider == null || d < best.distance))
                    best = new RaycastHit2D { collider = c, distance = d, point = origin + dir * d, normal = -dir };
            }
            return best;
        }
    }
}
