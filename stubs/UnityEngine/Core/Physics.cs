// Stand-in for the Unity engine's physics (not Unity's code), plain: no solver. Colliders are world-space
// axis-aligned boxes (rotation ignored); a body that is not kinematic moves by its velocity (and gravity) each fixed
// step and is pushed out of solid colliders that have no moving body; new overlaps raise OnTriggerEnter /
// OnCollisionEnter; Raycast and SphereCast test the boxes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0, VelocityChange = 2
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezeRotation = 112, FreezeAll = 126
    }

    public enum RigidbodyInterpolation
    {
        None = 0, Interpolate = 1
    }

    public enum QueryTriggerInteraction
    {
        UseGlobal = 0, Ignore = 1
    }

    public class Rigidbody : Component
    {
        [NonSerialized] private Vector3 m_Velocity, m_AngularVelocity;
        [NonSerialized] private Vector3? m_MovePosition;
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public RigidbodyInterpolation interpolation { get; set; }
        public Vector3 velocity { get => m_Velocity; set => m_Velocity = value; }

        /// <summary>Takes the body there at the next physics step.</summary>
        public void MovePosition(Vector3 position) => m_MovePosition = position;

        /// <summary>Changes the velocity at once (ignored by a kinematic body).</summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => m_Velocity += isKinematic ? Vector3.zero : Change(force, mode);

        /// <summary>Plain: the torque changes the angular velocity as a force changes the velocity.</summary>
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => m_AngularVelocity += isKinematic ? Vector3.zero : Change(torque, mode);

        /// <summary>A body of mass 1.</summary>
        private Vector3 Change(Vector3 force, ForceMode mode) => mode == ForceMode.Force ? force * Time.fixedDeltaTime : force;

        internal void Integrate(float dt)
        {
            if (m_MovePosition is Vector3 target) (transform.position, m_MovePosition) = (target, null);
            if (isKinematic) return;
            if (useGravity) m_Velocity += Physics.gravity * dt;
            m_AngularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
            var c = (int)constraints;
            m_Velocity = new Vector3((c & 2) != 0 ? 0f : m_Velocity.x, (c & 4) != 0 ? 0f : m_Velocity.y, (c & 8) != 0 ? 0f : m_Velocity.z);
            m_AngularVelocity = new Vector3((c & 16) != 0 ? 0f : m_AngularVelocity.x, (c & 32) != 0 ? 0f : m_AngularVelocity.y,
                (c & 64) != 0 ? 0f : m_AngularVelocity.z);
            transform.position += m_Velocity * dt;
            float speed = m_AngularVelocity.magnitude;
            if (speed > 1e-6f) transform.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, m_AngularVelocity / speed) * transform.rotation;
        }
    }

    public class Collider : Component
    {
        [NonSerialized] internal Rigidbody m_Body;
        [NonSerialized] internal Vector3 m_Min, m_Max;
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        /// <summary>The nearest Rigidbody on this object or a parent.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; !(t is null); t = t.m_Parent)
                {
                    if (t.gameObject.GetComponent(typeof(Rigidbody)) is Rigidbody body) return body;
                }
                return null;
            }
        }

        /// <summary>World-space box: position + center * lossyScale, size * lossyScale.</summary>
        public Bounds bounds
        {
            get
            {
                GetMinMax(out var min, out var max);
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        internal virtual Vector3 LocalCenter => Vector3.zero;
        internal virtual Vector3 LocalSize => Vector3.zero;
        internal bool Live => !m_Destroyed && enabled && m_GameObject.activeInHierarchy;

        internal void GetMinMax(out Vector3 min, out Vector3 max)
        {
            var scale = transform.lossyScale;
            var center = transform.position + Vector3.Scale(LocalCenter, scale);
            var size = Vector3.Scale(LocalSize, scale);
            var half = new Vector3(Math.Abs(size.x), Math.Abs(size.y), Math.Abs(size.z)) * 0.5f;
            min = center - half;
            max = center + half;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Vector3 LocalCenter => center;
        internal override Vector3 LocalSize => size;
    }

    /// <summary>Its box is the mesh's bounds: a center and size set by the scene's builder.</summary>
    public class MeshCollider : Collider
    {
        [SerializeField] private Vector3 center = Vector3.zero;
        [SerializeField] private Vector3 size = Vector3.one;
        internal override Vector3 LocalCenter => center;
        internal override Vector3 LocalSize => size;
    }

    /// <summary>Treated as its bounding box.</summary>
    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        internal override Vector3 LocalSize => Vector3.one * (2f * radius);
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Collider collider => m_Collider;
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
    }

    /// <summary>What one side of a new contact is told about the other side.</summary>
    public class Collision
    {
        internal Collider m_Collider;
        internal Rigidbody m_Rigidbody;
        internal Vector3 m_RelativeVelocity;
        internal ContactPoint[] m_Contacts;
        public GameObject gameObject => m_Rigidbody != null ? m_Rigidbody.gameObject : m_Collider.gameObject;
        public Vector3 relativeVelocity => m_RelativeVelocity;
        public ContactPoint[] contacts => m_Contacts;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        private const QueryTriggerInteraction Global = QueryTriggerInteraction.UseGlobal;
        private const float Far = float.PositiveInfinity;
        private static Dictionary<long, (Collider a, Collider b, bool trigger)> s_Contacts = new Dictionary<long, (Collider, Collider, bool)>();
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Far,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global) =>
            Cast(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction, out hitInfo);

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = Far, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = Global) =>
            Cast(ray.origin, ray.direction, radius, maxDistance, layerMask, queryTriggerInteraction, out hitInfo);

        private static List<Collider> LiveColliders() => Engine.Components.FindAll(c => c is Collider collider && collider.Live).ConvertAll(c => (Collider)c);

        /// <summary>The nearest hit; a box (grown by radius) that holds the origin is not hit, as in Unity.</summary>
        private static bool Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask, QueryTriggerInteraction query,
            out RaycastHit hit)
        {
            hit = default;
            var dir = direction.normalized;
            bool triggers = query == Global; // UseGlobal hits triggers, as Physics.queriesHitTriggers does by default
            var grow = Vector3.one * radius;
            foreach (var c in dir == Vector3.zero ? new List<Collider>() : LiveColliders())
            {
                if ((layerMask & (1 << c.m_GameObject.layer)) == 0 || c.isTrigger && !triggers) continue;
                c.GetMinMax(out var min, out var max);
                if (!RayBox(origin, dir, min - grow, max + grow, Math.Min(maxDistance, hit.collider != null ? hit.distance : Far), out float t))
                {
                    continue;
                }
                var at = origin + dir * t;
                hit = new RaycastHit { m_Collider = c, distance = t, point = radius > 0f ? Vector3.Max(min, Vector3.Min(max, at)) : at };
            }
            return hit.collider != null;
        }

        /// <summary>Slab test; false when the origin is inside the box.</summary>
        private static bool RayBox(Vector3 origin, Vector3 dir, Vector3 min, Vector3 max, float maxDistance, out float t)
        {
            float near = 0f, far = maxDistance;
            int axis = -1;
            t = 0f;
            for (int i = 0; i < 3; i++)
            {
                float o = origin[i], d = dir[i];
                if (Math.Abs(d) < 1e-9f)
                {
                    if (o < min[i] || o > max[i]) return false;
                    continue;
                }
                float t1 = Math.Min((min[i] - o) / d, (max[i] - o) / d), t2 = Math.Max((min[i] - o) / d, (max[i] - o) / d);
                if (t1 >= near) (near, axis) = (t1, i);
                far = Math.Min(far, t2);
                if (near > far) return false;
            }
            if (axis < 0) return false;
            t = near;
            return true;
        }

        private static Vector3 Axis(int i, float value) => new Vector3(i == 0 ? value : 0f, i == 1 ? value : 0f, i == 2 ? value : 0f);

        private static bool Overlap(Collider a, Collider b) =>
            a.m_Min.x <= b.m_Max.x && a.m_Max.x >= b.m_Min.x && a.m_Min.y <= b.m_Max.y && a.m_Max.y >= b.m_Min.y &&
            a.m_Min.z <= b.m_Max.z && a.m_Max.z >= b.m_Min.z;

        /// <summary>The fixed step's physics: bodies move; overlaps are found (a side with a body, as Unity reports them:
        /// triggers, or collisions with a body that is not kinematic); moving bodies are pushed out of solid boxes that have
        /// no body or a kinematic one; then the new overlaps' messages go out.</summary>
        internal static void Step(float dt)
        {
            foreach (var c in Engine.Components.ToArray())
            {
                if (c is Rigidbody body && !body.m_Destroyed && body.m_GameObject.activeInHierarchy) body.Integrate(dt);
            }
            var colliders = LiveColliders();
            foreach (var c in colliders)
            {
                c.m_Body = c.attachedRigidbody;
                c.GetMinMax(out c.m_Min, out c.m_Max);
            }

            var now = new Dictionary<long, (Collider a, Collider b, bool trigger)>();
            var entered = new List<(Collider a, Collider b, bool trigger, Vector3 va, Vector3 vb)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                var a = colliders[i];
                for (int j = 0; a.m_Body != null && j < colliders.Count; j++)
                {
                    var b = colliders[j];
                    if (i == j || b.m_Body == a.m_Body || b.m_Body != null && j < i) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && a.m_Body.isKinematic && (b.m_Body == null || b.m_Body.isKinematic) || !Overlap(a, b)) continue;
                    long key = Key(a, b);
                    now[key] = (a, b, trigger);
                    if (!s_Contacts.ContainsKey(key)) entered.Add((a, b, trigger, a.m_Body.velocity, b.m_Body != null ? b.m_Body.velocity : Vector3.zero));
                }
            }
            foreach (var a in colliders)
            {
                if (a.m_Body == null || a.m_Body.isKinematic || a.isTrigger) continue;
                foreach (var b in colliders)
                {
                    if (b.isTrigger || b.m_Body != null && (!b.m_Body.isKinematic || b.m_Body == a.m_Body)) continue;
                    a.GetMinMax(out var min, out var max);
                    PushOut(a.m_Body, min, max, b.m_Min, b.m_Max);
                }
            }
            s_Contacts = now;

            foreach (var (a, b, trigger, va, vb) in entered)
            {
                if (!a.Live || !b.Live) continue;
                Notify(a, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? (object)b : Contact(a, b, vb - va));
                Notify(b, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? (object)a : Contact(b, a, va - vb));
            }
        }

        private static long Key(Collider a, Collider b)
        {
            long x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? (x << 32) | (uint)y : (y << 32) | (uint)x;
        }

        /// <summary>Moves the body out along the axis of least overlap (not a frozen one, not along its motion), stopping its motion into the box.</summary>
        private static void PushOut(Rigidbody body, Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax)
        {
            int axis = -1;
            float best = float.MaxValue, sign = 0f;
            for (int i = 0; i < 3; i++)
            {
                float up = bmax[i] - amin[i], down = amax[i] - bmin[i];
                if (up <= 0f || down <= 0f) return;
                if (((int)body.constraints & (2 << i)) != 0) continue;
                // Out the side it came in by: never along its own motion, so a fast body does not cross a thin box.
                if (up < best && body.velocity[i] <= 0f) (best, axis, sign) = (up, i, 1f);
                if (down < best && body.velocity[i] >= 0f) (best, axis, sign) = (down, i, -1f);
            }
            if (axis < 0) return;
            body.transform.position += Axis(axis, sign * best);
            var v = body.velocity;
            if (v[axis] * sign < 0f) body.velocity = v - Axis(axis, v[axis]);
        }

        /// <summary>The Collision that self's side receives: one contact at the middle of the overlap.</summary>
        private static Collision Contact(Collider self, Collider other, Vector3 relativeVelocity)
        {
            Vector3 lo = Vector3.Max(self.m_Min, other.m_Min), hi = Vector3.Min(self.m_Max, other.m_Max);
            var contact = new ContactPoint { point = (lo + hi) * 0.5f };
            return new Collision { m_Collider = other, m_Rigidbody = other.m_Body, m_RelativeVelocity = relativeVelocity, m_Contacts = new[] { contact } };
        }

        /// <summary>The message goes to the collider's object and, when its body is on a parent, to the body's object.</summary>
        private static void Notify(Collider c, string message, object arg)
        {
            Engine.SendToObject(c.m_GameObject, message, arg);
            if (c.m_Body != null && c.m_Body.m_GameObject != c.m_GameObject) Engine.SendToObject(c.m_Body.m_GameObject, message, arg);
        }

        internal static void Reset()
        {
            s_Contacts.Clear();
            gravity = new Vector3(0f, -9.81f, 0f);
        }
    }
}
