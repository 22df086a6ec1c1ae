// Plain stand-in for the Unity engine's physics (not the engine): box and sphere colliders as
// world-aligned boxes and spheres, raycasts and overlaps against them, trigger and collision messages
// between overlapping colliders each fixed step (sent to disabled scripts too, as Unity does), and rigidbodies that move by velocity and forces,
// fall with gravity and stop on static colliders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>(true);
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        internal bool Live => !destroyed && enabled && gameObject.activeInHierarchy;

        /// <summary>Distance along the ray to where it enters this collider, or null.</summary>
        internal virtual float? Cast(Ray ray) => null;
        internal virtual bool Overlaps(Vector3 center, float radius) => (bounds.ClosestPoint(center) - center).sqrMagnitude < radius * radius;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        /// <summary>The box's corners after rotation and scale, wrapped in a world-aligned box.</summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 min = Vector3.one * float.MaxValue, max = Vector3.one * float.MinValue;
                for (int i = 0; i < 8; i++)
                {
                    var corner = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                    var p = transform.TransformPoint(corner);
                    min = Vector3.Min(min, p);
                    max = Vector3.Max(max, p);
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        /// <summary>
        /// Tests the ray against the world-aligned box around the rotated corners, so a rotated box
        /// also counts as hit in the empty space of that wider box, whereas Unity tests the rotated
        /// box itself.
        /// </summary>
        internal override float? Cast(Ray ray)
        {
            var b = bounds;
            if (b.Contains(ray.origin)) return null;
            float tmin = 0f, tmax = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i], d = ray.direction[i];
                if (Math.Abs(d) < 1e-8f) { if (o < b.min[i] || o > b.max[i]) return null; continue; }
                float t1 = (b.min[i] - o) / d, t2 = (b.max[i] - o) / d;
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
                if (tmin > tmax) return null;
            }
            return tmin;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal float WorldRadius { get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
        public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.one * WorldRadius * 2f);

        internal override float? Cast(Ray ray)
        {
            var oc = ray.origin - bounds.center;
            float r = WorldRadius, b = Vector3.Dot(oc, ray.direction), c = oc.sqrMagnitude - r * r;
            if (c <= 0f) return null;
            float disc = b * b - c;
            if (disc < 0f) return null;
            float t = -b - (float)Math.Sqrt(disc);
            return t >= 0f ? t : (float?)null;
        }

        internal override bool Overlaps(Vector3 point, float radius)
        {
            float r = WorldRadius + radius;
            return (bounds.center - point).sqrMagnitude < r * r;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            velocity += mode switch
            {
                ForceMode.Force => force * Time.fixedDeltaTime / mass,
                ForceMode.Acceleration => force * Time.fixedDeltaTime,
                ForceMode.Impulse => force / mass,
                _ => force,
            };
        }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            // Torque is divided by mass, and Acceleration mode is scaled by mass as Force is,
            // whereas Unity divides by the inertia tensor and lets Acceleration ignore mass.
            angularVelocity += mode == ForceMode.Impulse || mode == ForceMode.VelocityChange ? torque / mass : torque * Time.fixedDeltaTime / mass;
        }

        /// <summary>A push away from the centre that fades to nothing at the radius.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            var away = transform.position - explosionPosition;
            float distance = away.magnitude;
            if (explosionRadius > 0f && distance > explosionRadius) return;
            float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            // The upwards modifier tilts the push direction upward here, whereas Unity moves the
            // apparent explosion centre down by that amount.
            var dir = (away.sqrMagnitude > 0f ? away.normalized : Vector3.up) + Vector3.up * upwardsModifier;
            AddForce(dir.normalized * explosionForce * falloff, mode);
        }

        /// <summary>
        /// Sets the transform at once, whereas Unity applies MovePosition during the next physics
        /// step.
        /// </summary>
        public void MovePosition(Vector3 p) => transform.position = p;
        public void MoveRotation(Quaternion r) => transform.rotation = r;
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Rigidbody rigidbody => collider?.attachedRigidbody;
        public Transform transform => rigidbody != null ? rigidbody.transform : collider?.transform;
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Rigidbody rigidbody => collider.attachedRigidbody;
        public Vector3 relativeVelocity { get; internal set; }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static List<Collider> Live(int mask) =>
            Engine.Objects.Where(g => g.activeInHierarchy && (mask & (1 << g.layer)) != 0)
                .SelectMany(g => g.components.OfType<Collider>()).Where(c => c.Live).ToList();

        static List<RaycastHit> Hits(Ray ray, float maxDistance, int mask)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in Live(mask))
            {
                var t = c.Cast(ray);
                if (t == null || t.Value > maxDistance) continue;
                var p = ray.GetPoint(t.Value);
                var n = c is SphereCollider ? (p - c.bounds.center).normalized : BoxNormal(c.bounds, p);
                hits.Add(new RaycastHit { point = p, normal = n, distance = t.Value, collider = c });
            }
            return hits.OrderBy(h => h.distance).ToList();
        }

        static Vector3 BoxNormal(Bounds b, Vector3 p)
        {
            var d = p - b.center;
            var e = b.extents;
            int axis = 0;
            float best = -1f;
            for (int i = 0; i < 3; i++)
            {
                float r = e[i] > 0f ? Math.Abs(d[i]) / e[i] : 0f;
                if (r > best) { best = r; axis = i; }
            }
            var n = Vector3.zero;
            n[axis] = Math.Sign(d[axis]);
            return n;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = Hits(ray, maxDistance, layerMask);
            hitInfo = hits.FirstOrDefault();
            return hits.Count > 0;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(new Ray(origin, direction), out _, maxDistance, layerMask);

        public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = Hits(new Ray(origin, direction), maxDistance, layerMask);
            int n = Math.Min(hits.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = hits[i];
            return n;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers) =>
            Live(layerMask).Where(c => c.Overlaps(position, radius)).ToArray();

        internal static void Reset() => touching = new HashSet<(Collider, Collider)>();

        /// <summary>One fixed step: move bodies, then send trigger and collision messages for the pairs that touch.</summary>
        internal static void Simulate(float dt)
        {
            var colliders = Live(AllLayers);
            foreach (var body in Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody>()).ToList())
            {
                if (body.isKinematic || body.destroyed) continue;
                if (body.useGravity) body.velocity += gravity * dt;
                body.velocity *= Math.Max(0f, 1f - body.drag * dt);
                body.transform.position += body.velocity * dt;
                // angularDrag is never applied here, unlike Unity, so a spin never slows by
                // itself.
                if (body.angularVelocity.sqrMagnitude > 0f)
                    body.transform.rotation = Quaternion.Euler(body.angularVelocity * Mathf.Rad2Deg * dt) * body.transform.rotation;
                // No other contact response follows: bodies pass through each other and are only
                // ever lifted onto static colliders, never pushed sideways, unlike Unity, which
                // separates them.
                RestOnStatic(body, colliders);
            }

            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || ra == rb || !Touch(a, b)) continue;
                    if (!a.isTrigger && !b.isTrigger && (ra == null || ra.isKinematic) && (rb == null || rb.isKinematic)) continue;
                    now.Add((a, b));
                }
            foreach (var pair in now)
            {
                bool trigger = pair.Item1.isTrigger || pair.Item2.isTrigger;
                bool stays = touching.Contains(pair);
                if (trigger && !stays) Send(pair, "OnTriggerEnter", c => c);
                if (trigger) Send(pair, "OnTriggerStay", c => c);
                else if (!stays) Send(pair, "OnCollisionEnter", c => new Collision { collider = c });
            }
            foreach (var pair in touching.Where(p => !now.Contains(p) && p.Item1.Live && p.Item2.Live))
                if (pair.Item1.isTrigger || pair.Item2.isTrigger) Send(pair, "OnTriggerExit", c => c);
            touching = now;
        }

        static bool Touch(Collider a, Collider b)
        {
            if (a is SphereCollider sa) return b.Overlaps(a.bounds.center, sa.WorldRadius);
            if (b is SphereCollider sb) return a.Overlaps(b.bounds.center, sb.WorldRadius);
            return a.bounds.Intersects(b.bounds);
        }

        /// <summary>A falling body that sinks into a static solid collider is put back on its surface.</summary>
        static void RestOnStatic(Rigidbody body, List<Collider> colliders)
        {
            foreach (var own in body.GetComponentsInChildren<Collider>())
            {
                if (own.isTrigger || !own.Live) continue;
                foreach (var other in colliders)
                {
                    if (other.isTrigger || other.attachedRigidbody != null || !Touch(own, other)) continue;
                    Bounds a = own.bounds, b = other.bounds;
                    float push = b.max.y - a.min.y;
                    if (push <= 0f || body.velocity.y > 0f || push > a.size.y) continue;
                    body.transform.position += Vector3.up * push;
                    body.velocity = new Vector3(body.velocity.x, 0f, body.velocity.z);
                }
            }
        }

        static void Send((Collider, Collider) pair, string message, Func<Collider, object> arg)
        {
            Deliver(pair.Item1, message, arg(pair.Item2));
            Deliver(pair.Item2, message, arg(pair.Item1));
        }

        static void Deliver(Collider to, string message, object arg)
        {
            var targets = new List<GameObject> { to.gameObject };
            var body = to.attachedRigidbody;
            if (body != null && body.gameObject != to.gameObject) targets.Add(body.gameObject);
            foreach (var go in targets)
                foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
                    if (!mb.destroyed && go.activeInHierarchy) Engine.Call(mb, message, arg);
        }
    }
}
