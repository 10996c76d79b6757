// Plain stand-in for Unity's physics: axis-aligned box colliders, raycasts, triggers, collisions
// and rigidbodies that move by MovePosition, fly after AddForce and, let go, fall until they rest.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class PhysicMaterial : Object { }

    public class Collider : Behaviour
    {
        PhysicMaterial material_;
        public bool isTrigger;
        public Vector3 center;

        public PhysicMaterial material { get => material_ ?? (material_ = new PhysicMaterial { name = "Default" }); set => material_ = value; }

        internal virtual Vector3 HalfSize => new Vector3(0.5f, 0.5f, 0.5f);

        /// <summary>
        /// The box ignores the transform's rotation, so a rotated collider keeps its unrotated
        /// extents, whereas Unity's bounds enclose the rotated shape.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale, h = HalfSize;
                return new Bounds(transform.TransformPoint(center), 2 * new Vector3(Mathf.Abs(s.x * h.x), Mathf.Abs(s.y * h.y), Mathf.Abs(s.z * h.z)));
            }
        }

        internal Rigidbody body => GetComponentInParent<Rigidbody>();
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override Vector3 HalfSize => size / 2;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        /// <summary>
        /// A sphere becomes an axis-aligned cube of its scaled radius in bounds, raycasts and
        /// contacts, unlike Unity's true sphere.
        /// </summary>
        internal override Vector3 HalfSize
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
                return new Vector3(r / Mathf.Abs(s.x), r / Mathf.Abs(s.y), r / Mathf.Abs(s.z));
            }
        }
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f, height = 2;
        internal override Vector3 HalfSize => new Vector3(radius, Mathf.Max(height / 2, radius), radius);
    }

    /// <summary>
    /// A MeshCollider is a unit box here, not the shape of any mesh as in Unity.
    /// </summary>
    public class MeshCollider : Collider { }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject => collider.gameObject;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
        public Transform transform => collider.transform;
    }

    public class Rigidbody : Component
    {
        public bool isKinematic, useGravity = true;
        public float mass = 1, maxAngularVelocity = 7;
        public Vector3 velocity, angularVelocity;
        bool flying;

        public void MovePosition(Vector3 position) => transform.position = position;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            // Every ForceMode is applied as a force over a fixed 0.02 s divided by mass, so
            // Impulse and VelocityChange give other speeds than in Unity.
            velocity += force * 0.02f / mass;
            flying = true;
        }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            angularVelocity += transform.rotation * torque * Time.deltaTime / (mode == ForceMode.Acceleration ? 1 : mass);
            if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
        }

        internal void Step()
        {
            if (isKinematic) return;
            if (angularVelocity.magnitude > 0)
                transform.rotation = Quaternion.Euler(angularVelocity * Time.deltaTime * Mathf.Rad2Deg) * transform.rotation;
            var own = GetComponentsInChildren<Collider>().Where(c => c.enabled && !c.isTrigger).ToList();
            if (!flying && (!useGravity || own.Count == 0)) return;
            var others = Physics.Solids().Where(c => !own.Contains(c)).Select(c => c.bounds).ToList();
            if (flying) transform.position += new Vector3(velocity.x, 0, velocity.z) * Time.deltaTime;
            var mine = own.Select(o => o.bounds).ToList();
            if (flying && others.Any(b => mine.Any(m => Physics.Overlap(m, b)))) flying = false;
            if (useGravity) velocity += new Vector3(0, -9.81f, 0) * Time.deltaTime;
            float bottom = mine.Count == 0 ? transform.position.y : mine.Min(m => m.min.y);
            float ground = others.Where(b => b.max.y <= bottom + 0.1f && mine.Any(m => Physics.OverlapAcross(m, b))).Select(b => b.max.y).DefaultIfEmpty(float.MinValue).Max();
            float fall = Mathf.Max(velocity.y * Time.deltaTime, Mathf.Min(0, ground - bottom));
            transform.position += new Vector3(0, fall, 0);
            if (bottom + fall > ground) return;
            flying = false;
            velocity = Vector3.zero;
        }
    }

    public static class Physics
    {
        internal static readonly HashSet<(Collider, Collider)> pairs = new HashSet<(Collider, Collider)>();

        internal static List<Collider> All() => Engine.Components<Collider>().Where(c => c.enabled).ToList();
        internal static IEnumerable<Collider> Solids() => All().Where(c => !c.isTrigger);

        internal static bool Overlap(Bounds a, Bounds b) => OverlapAcross(a, b) && a.min.y < b.max.y && b.min.y < a.max.y;
        internal static bool OverlapAcross(Bounds a, Bounds b) => a.min.x < b.max.x && b.min.x < a.max.x && a.min.z < b.max.z && b.min.z < a.max.z;

        static bool Holds(Bounds b, Vector3 p) =>
            p.x >= b.min.x && p.x <= b.max.x && p.y >= b.min.y && p.y <= b.max.y && p.z >= b.min.z && p.z <= b.max.z;

        /// <summary>Distance at which a ray enters a box, or -1 (slab test; a ray along a face misses it).</summary>
        static float Enter(Bounds b, Vector3 o, Vector3 d)
        {
            float near = 0, far = float.MaxValue;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { b.min.x, b.min.y, b.min.z }, maxs = { b.max.x, b.max.y, b.max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(ds[i]) < 1e-8f)
                {
                    if (os[i] <= mins[i] || os[i] >= maxs[i]) return -1;
                    continue;
                }
                float t1 = (mins[i] - os[i]) / ds[i], t2 = (maxs[i] - os[i]) / ds[i];
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
            }
            return near <= far ? near : -1;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask = -5) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = -5)
        {
            hitInfo = default;
            Vector3 d = direction.normalized;
            float best = maxDistance;
            // Triggers are never hit here, while Unity's Raycast hits them by default.
            foreach (var c in Solids())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Bounds b = c.bounds;
                if (Holds(b, origin)) continue;
                float t = Enter(b, origin, d);
                if (t >= 0 && t <= best) { best = t; hitInfo = new RaycastHit { collider = c, distance = t }; }
            }
            return hitInfo.collider != null;
        }

        /// <summary>After the bodies move: OnTriggerEnter/Exit and OnCollisionEnter for pairs that start or stop overlapping
        /// (solid ones within Unity's default contact offset, 0.01, so that a body resting on a floor touches it).</summary>
        internal static void Contacts()
        {
            var colliders = All().Select(c => (collider: c, body: c.body, bounds: c.bounds)).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var (a, ra, ba) = colliders[i];
                    var (b, rb, bb) = colliders[j];
                    if ((ra == null && rb == null) || ra == rb) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && (ra == null || ra.isKinematic) && (rb == null || rb.isKinematic)) continue;
                    if (trigger ? Overlap(ba, bb) : Overlap(new Bounds(ba.center, 2 * ba.extents + new Vector3(0.02f, 0.02f, 0.02f)), bb)) now.Add(a.id < b.id ? (a, b) : (b, a));
                }
            foreach (var (a, b) in now.Where(p => !pairs.Contains(p)).ToList())
            {
                if (a.isTrigger || b.isTrigger) { Engine.SendToAll(a.gameObject, "OnTriggerEnter", b); Engine.SendToAll(b.gameObject, "OnTriggerEnter", a); }
                else { Engine.SendToAll(a.gameObject, "OnCollisionEnter", new Collision { collider = b }); Engine.SendToAll(b.gameObject, "OnCollisionEnter", new Collision { collider = a }); }
            }
            // Solid pairs that separate get no OnCollisionExit, and no Stay messages are sent at
            // all, unlike Unity.
            foreach (var (a, b) in pairs.Where(p => !now.Contains(p)).ToList())
                if ((a.isTrigger || b.isTrigger) && !a.destroyed && !b.destroyed)
                { Engine.SendToAll(a.gameObject, "OnTriggerExit", b); Engine.SendToAll(b.gameObject, "OnTriggerExit", a); }
            pairs.Clear();
            pairs.UnionWith(now);
        }
    }

    public struct LayerMask
    {
        /// <summary>Stand-in only: the project's layer names (Unity's tag and layer settings), set by the host.</summary>
        public static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };

        public static int NameToLayer(string layerName) => System.Array.IndexOf(names, layerName);
        public static int GetMask(params string[] layerNames) => layerNames.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (m, l) => m | (1 << l));
    }
}
