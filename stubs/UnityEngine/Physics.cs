// Stand-in for the Unity engine's physics (Physics, colliders, Rigidbody, CharacterController, joints,
// LayerMask): approximate. Colliders are boxes that turn with their transform; queries test them; bodies move by
// velocity and gravity; a spring joint keeps its connected body within reach; overlapping pairs get trigger and
// collision messages, and a moving body is pushed out of a solid collider it meets; layers set to ignore each
// other (the project's collision matrix) neither touch nor push.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Step runs the whole simulation for one fixed step. It moves every live Rigidbody, applies
    /// spring joints, and lists the overlapping pairs in which at least one side is a body or a
    /// character controller. It then pushes solid pairs apart and compares the list with the
    /// previous step's to send Enter and Exit messages. Queries test the same boxes but never read
    /// or change the pair list.
    /// </summary>
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
    /// <summary>
    /// Unity's enum also has Ignore and gives Collide the value 2. Here Collide is 1, so a number
    /// written for Unity's values reads differently, and no query can be told to skip triggers.
    /// </summary>
    public enum QueryTriggerInteraction { UseGlobal, Collide }
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotation = 112
    }
    public enum CollisionDetectionMode { Discrete }
    public enum RigidbodyInterpolation { None }

    /// <summary>Layer names are a fixed table: the built-in layers and the game's user layers.</summary>
    [Serializable]
    public struct LayerMask
    {
        [SerializeField] int m_Mask;
        static readonly string[] names = new string[32];
        static LayerMask()
        {
            string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Raft", "Interactions", "Spikes", "WallTorch", "Shark", "TutorialLimit" };
            for (int i = 0; i < builtIn.Length; i++) names[i] = builtIn[i];
        }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName);
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
            return mask;
        }
    }

    public struct RaycastHit
    {
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
        public Transform transform => rigidbody != null ? rigidbody.transform : collider != null ? collider.transform : null;
    }

    /// <summary>A collider's box in the world: its centre, its half sizes along its own axes, and their turn.</summary>
    internal struct Box
    {
        public readonly Vector3 center, extents;
        public readonly Quaternion rotation;
        readonly Vector3 x, y, z;

        public Box(Vector3 center, Vector3 extents, Quaternion rotation)
        {
            this.center = center;
            this.extents = extents;
            this.rotation = rotation;
            x = rotation * Vector3.right;
            y = rotation * Vector3.up;
            z = rotation * Vector3.forward;
        }

        Vector3 Axis(int k) => k == 0 ? x : k == 1 ? y : z;
        /// <summary>How far the box reaches from its centre along a unit direction.</summary>
        float Reach(Vector3 n) => extents.x * Math.Abs(Vector3.Dot(x, n)) + extents.y * Math.Abs(Vector3.Dot(y, n)) + extents.z * Math.Abs(Vector3.Dot(z, n));
        Vector3 Local(Vector3 p) => Quaternion.Inverse(rotation) * (p - center);
        public Bounds Bounds => new Bounds(center, new Vector3(Reach(Vector3.right), Reach(Vector3.up), Reach(Vector3.forward)) * 2f);
        public float SqrDistance(Vector3 p) => new Bounds(Vector3.zero, extents * 2f).SqrDistance(Local(p));
        public bool Ray(Vector3 o, Vector3 d, float maxDistance, out float t) =>
            Physics.RayBox(Local(o), Quaternion.Inverse(rotation) * d, new Bounds(Vector3.zero, extents * 2f), maxDistance, out t);

        /// <summary>Separating axes (each box's three, and their nine crosses): the boxes meet when none parts them;
        /// the way out for a is along the axis they overlap least on.</summary>
        public static bool Meet(Box a, Box b, out Vector3 normal, out float depth)
        {
            normal = Vector3.zero;
            depth = float.MaxValue;
            Vector3 d = a.center - b.center;
            for (int i = 0; i < 15; i++)
            {
                Vector3 n = i < 3 ? a.Axis(i) : i < 6 ? b.Axis(i - 3) : Vector3.Cross(a.Axis((i - 6) / 3), b.Axis((i - 6) % 3));
                if (n.sqrMagnitude < 1e-6f) continue;
                n = n.normalized;
                float along = Vector3.Dot(d, n), overlap = a.Reach(n) + b.Reach(n) - Math.Abs(along);
                if (overlap < 0) return false;
                if (overlap < depth) { depth = overlap; normal = along < 0 ? -n : n; }
            }
            return true;
        }
    }

    /// <summary>What a receiver is told about the other side of a contact.</summary>
    public class Collision
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get; internal set; }
        public Transform transform => rigidbody != null ? rigidbody.transform : collider?.transform;
    }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] bool m_IsTrigger;
        [SerializeField] float m_ContactOffset = 0.01f;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        public float contactOffset { get => m_ContactOffset; set => m_ContactOffset = value; }
        public Rigidbody attachedRigidbody => transform.GetComponentInParent<Rigidbody>();
        public Bounds bounds => ComputeBox().Bounds;

        internal bool Live => Alive(this) && m_Enabled && gameObject.activeInHierarchy;
        internal virtual Box ComputeBox() => new Box(transform.position, Vector3.zero, Quaternion.identity);

        /// <summary>A local box (centre, size) in the world, under the transform's scale and, when asked, its rotation.</summary>
        internal Box WorldBox(Vector3 center, Vector3 size, bool rotate = true)
        {
            var s = transform.lossyScale;
            var e = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f;
            return new Box(transform.TransformPoint(center), e, rotate ? transform.rotation : Quaternion.identity);
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] Vector3 m_Size = Vector3.one;
        public Vector3 center { get => m_Center; set => m_Center = value; }
        public Vector3 size { get => m_Size; set => m_Size = value; }
        internal override Box ComputeBox() => WorldBox(m_Center, m_Size);
    }

    /// <summary>The mesh is not read: the collider is a unit box under its transform.</summary>
    public class MeshCollider : Collider
    {
        internal override Box ComputeBox() => WorldBox(Vector3.zero, Vector3.one);
    }

    public class CharacterController : Collider
    {
        [SerializeField] float m_Radius = 0.5f;
        [SerializeField] float m_Height = 2f;
        [SerializeField] Vector3 m_Center;
        [SerializeField] float m_SlopeLimit = 45f;
        [SerializeField] float m_StepOffset = 0.3f;
        [SerializeField] float m_SkinWidth = 0.08f;
        [SerializeField] float m_MinMoveDistance = 0.001f;
        public float radius { get => m_Radius; set => m_Radius = value; }
        public float height { get => m_Height; set => m_Height = value; }
        public Vector3 center { get => m_Center; set => m_Center = value; }
        public float slopeLimit { get => m_SlopeLimit; set => m_SlopeLimit = value; }
        public float stepOffset { get => m_StepOffset; set => m_StepOffset = value; }
        public float skinWidth { get => m_SkinWidth; set => m_SkinWidth = value; }
        public float minMoveDistance { get => m_MinMoveDistance; set => m_MinMoveDistance = value; }
        public bool detectCollisions { get; set; } = true;
        public bool enableOverlapRecovery { get; set; } = true;

        /// <summary>
        /// The capsule becomes an upright box that never turns, with square corners where Unity's
        /// capsule is rounded. For example, radius 0.5 and height 2 give a 1 by 2 by 1 box, and a
        /// height below twice the radius is raised to it, so radius 0.5 and height 0.6 give a 1 by
        /// 1 by 1 box.
        /// </summary>
        internal override Box ComputeBox()
        {
            float d = 2f * m_Radius;
            return WorldBox(m_Center, new Vector3(d, Math.Max(m_Height, d), d), false);
        }
    }

    public class Rigidbody : Component
    {
        [SerializeField] float m_Mass = 1f;
        [SerializeField] float m_Drag;
        [SerializeField] float m_AngularDrag = 0.05f;
        [SerializeField] bool m_UseGravity = true;
        [SerializeField] bool m_IsKinematic;
        [SerializeField] RigidbodyInterpolation m_Interpolate;
        [SerializeField] RigidbodyConstraints m_Constraints;
        [SerializeField] CollisionDetectionMode m_CollisionDetection;
        Vector3 v, w, pendingAccel, pendingDv;

        public Vector3 velocity { get => v; set => v = value; }
        public Vector3 angularVelocity { get => w; set => w = value; }
        public float mass { get => m_Mass; set => m_Mass = Math.Max(value, 1e-7f); }
        public float drag { get => m_Drag; set => m_Drag = value; }
        public float angularDrag { get => m_AngularDrag; set => m_AngularDrag = value; }
        public bool useGravity { get => m_UseGravity; set => m_UseGravity = value; }
        public bool isKinematic { get => m_IsKinematic; set => m_IsKinematic = value; }
        public RigidbodyInterpolation interpolation { get => m_Interpolate; set => m_Interpolate = value; }
        public RigidbodyConstraints constraints { get => m_Constraints; set => m_Constraints = value; }
        public CollisionDetectionMode collisionDetectionMode { get => m_CollisionDetection; set => m_CollisionDetection = value; }
        public bool freezeRotation
        {
            get => (m_Constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation;
            set => m_Constraints = value ? m_Constraints | RigidbodyConstraints.FreezeRotation : m_Constraints & ~RigidbodyConstraints.FreezeRotation;
        }
        /// <summary>
        /// These values are only stored: nothing in this stub reads them. The same holds for the
        /// interpolation, collision detection, centre of mass, inertia, solver and sleep settings,
        /// all of which Unity's physics uses.
        /// </summary>
        public float maxDepenetrationVelocity { get; set; } = 1e32f;
        public Vector3 centerOfMass { get; set; }
        public Quaternion inertiaTensorRotation { get; set; } = Quaternion.identity;
        public Vector3 inertiaTensor { get; set; } = Vector3.one;
        public bool detectCollisions { get; set; } = true;
        public int solverIterations { get; set; } = 6;
        public int solverVelocityIterations { get; set; } = 1;
        public float sleepThreshold { get; set; } = 0.005f;
        public float maxAngularVelocity { get; set; } = 7f;
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        /// <summary>Forces are gathered and change the velocity at the next physics step, as in Unity.</summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (m_IsKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: pendingAccel += force / m_Mass; break;
                case ForceMode.Acceleration: pendingAccel += force; break;
                case ForceMode.Impulse: pendingDv += force / m_Mass; break;
                default: pendingDv += force; break;
            }
        }
        /// <summary>
        /// The body is placed at once here, while Unity moves it during the next physics step. The
        /// same applies to MoveRotation.
        /// </summary>
        public void MovePosition(Vector3 position) => transform.position = position;
        public void MoveRotation(Quaternion rot) => transform.rotation = rot;

        internal void Integrate(float dt)
        {
            Vector3 accel = pendingAccel, dv = pendingDv;
            pendingAccel = pendingDv = Vector3.zero;
            if (m_IsKinematic) return;
            if (m_UseGravity) accel += Physics.gravity;
            v = (v + accel * dt + dv) * Math.Max(0f, 1f - m_Drag * dt);
            if ((m_Constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
            if ((m_Constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
            if ((m_Constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
            transform.position += v * dt;
            if (freezeRotation) { w = Vector3.zero; return; }
            w = Vector3.ClampMagnitude(w * Math.Max(0f, 1f - m_AngularDrag * dt), maxAngularVelocity);
            float rad = w.magnitude * dt;
            if (rad > 0) transform.rotation = Quaternion.AngleAxis(rad * Mathf.Rad2Deg, w / w.magnitude) * transform.rotation;
        }
    }

    /// <summary>Joints hold their values; a spring joint with a connected body keeps it within maxDistance,
    /// as a rope would (anchors are not used).</summary>
    public class Joint : Component
    {
        [SerializeField] Vector3 m_Anchor;
        [SerializeField] Rigidbody m_ConnectedBody;
        public Vector3 anchor { get => m_Anchor; set => m_Anchor = value; }
        public Rigidbody connectedBody { get => m_ConnectedBody; set => m_ConnectedBody = value; }
    }

    public class SpringJoint : Joint
    {
        [SerializeField] float m_MaxDistance;
        public float maxDistance { get => m_MaxDistance; set => m_MaxDistance = value; }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4, DefaultRaycastLayers = ~IgnoreRaycastLayer, AllLayers = ~0;
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        public static bool queriesHitTriggers { get; set; } = true;

        // ---- contacts ----
        class Pair { public Collider a, b; public bool trigger; }
        static List<Pair> touching = new List<Pair>();

        internal static void Reset() { touching = new List<Pair>(); gravity = new Vector3(0, -9.81f, 0); queriesHitTriggers = true; ignored = new bool[32, 32]; }

        static bool[,] ignored = new bool[32, 32];
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) => ignored[layer1, layer2] = ignored[layer2, layer1] = ignore;
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => ignored[layer1, layer2];

        /// <summary>Every enabled collider on an active object, in creation order.</summary>
        internal static IEnumerable<Collider> Live() => Engine.AllObjects().Where(g => g.activeInHierarchy)
            .SelectMany(g => g.components.OfType<Collider>().ToList()).Where(c => c.Live);

        /// <summary>One fixed step: bodies move, then pairs that began touching get Enter messages and pairs that parted get Exit.</summary>
        internal static void Step(float dt)
        {
            foreach (var g in Engine.AllObjects())
                if (g.activeInHierarchy)
                    foreach (var rb in g.components.OfType<Rigidbody>().ToList())
                        if (Object.Alive(rb)) rb.Integrate(dt);
            foreach (var g in Engine.AllObjects())
                if (g.activeInHierarchy)
                    foreach (var j in g.components.OfType<SpringJoint>().ToList())
                        Hold(j);

            var cols = Live().Select(c => (c, box: c.ComputeBox(), rb: c.attachedRigidbody, cc: c is CharacterController ch && ch.detectCollisions))
                .Where(x => x.rb == null || x.rb.detectCollisions).Select(x => (x.c, x.box, aabb: x.box.Bounds, x.rb, x.cc)).ToList();
            var now = new List<Pair>();
            for (int i = 0; i < cols.Count; i++)
            {
                var A = cols[i];
                bool moverA = A.rb != null || A.cc;
                if (!moverA) continue;
                for (int j = 0; j < cols.Count; j++)
                {
                    var B = cols[j];
                    if (i == j || (j < i && (B.rb != null || B.cc))) continue;
                    if (A.c.gameObject == B.c.gameObject || (A.rb != null && A.rb == B.rb)) continue;
                    if (ignored[A.c.gameObject.layer, B.c.gameObject.layer]) continue;
                    bool trigger = A.c.isTrigger || B.c.isTrigger;
                    if (!trigger && !(A.rb != null && !A.rb.isKinematic) && !(B.rb != null && !B.rb.isKinematic)) continue;
                    if (!A.aabb.Intersects(B.aabb) || !Box.Meet(A.box, B.box, out _, out _)) continue;
                    now.Add(A.c.GetInstanceID() < B.c.GetInstanceID() ? new Pair { a = A.c, b = B.c, trigger = trigger } : new Pair { a = B.c, b = A.c, trigger = trigger });
                }
            }
            foreach (var p in now)
                if (!p.trigger) Separate(p.a, p.b);
            var before = touching;
            touching = now;
            bool Same(Pair p, Pair q) => p.a == q.a && p.b == q.b && p.trigger == q.trigger;
            foreach (var p in now)
                if (!before.Any(q => Same(p, q))) Contact(p, "Enter");
            foreach (var p in before)
                if (!now.Any(q => Same(p, q)) && p.a.Live && p.b.Live) Contact(p, "Exit");
        }

        /// <summary>Bodies too far apart are drawn together by their inverse masses (a kinematic one stays),
        /// and lose the speed that parts them.</summary>
        static void Hold(SpringJoint j)
        {
            Rigidbody a = j.GetComponent<Rigidbody>(), b = j.connectedBody;
            if (a == null || b == null || !b.gameObject.activeInHierarchy) return;
            float wa = a.isKinematic ? 0f : 1f / a.mass, wb = b.isKinematic ? 0f : 1f / b.mass;
            Vector3 gap = b.position - a.position;
            float d = gap.magnitude;
            if (wa + wb == 0f || d <= j.maxDistance) return;
            Vector3 n = gap / d;
            a.position += n * (d - j.maxDistance) * wa / (wa + wb);
            b.position -= n * (d - j.maxDistance) * wb / (wa + wb);
            float va = wa == 0f ? 0f : Vector3.Dot(a.velocity, n), vb = wb == 0f ? 0f : Vector3.Dot(b.velocity, n);
            if (vb <= va) return;
            float common = wa == 0f || wb == 0f ? 0f : (va * wb + vb * wa) / (wa + wb);
            if (wa > 0f) a.velocity += n * (common - va);
            if (wb > 0f) b.velocity += n * (common - vb);
        }

        /// <summary>The plainest solver: a body that is not kinematic leaves a solid collider along the
        /// shallowest axis and loses its velocity into it; two such bodies share the way out.</summary>
        static void Separate(Collider a, Collider b)
        {
            Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
            bool da = ra != null && !ra.isKinematic, db = rb != null && !rb.isKinematic;
            if (!Box.Meet(a.ComputeBox(), b.ComputeBox(), out Vector3 normal, out float depth)) return;
            float share = da && db ? 0.5f : 1f;
            if (da) Push(ra, normal * depth * share);
            if (db) Push(rb, -normal * depth * share);
        }

        static void Push(Rigidbody body, Vector3 by)
        {
            body.transform.position += by;
            var n = by.normalized;
            float into = Vector3.Dot(body.velocity, n);
            if (into < 0) body.velocity -= n * into;
        }

        static void Contact(Pair p, string phase)
        {
            if (p.trigger)
            {
                Deliver(p.a, "OnTrigger" + phase, p.b);
                Deliver(p.b, "OnTrigger" + phase, p.a);
            }
            else
            {
                Deliver(p.a, "OnCollision" + phase, Describe(p.b));
                Deliver(p.b, "OnCollision" + phase, Describe(p.a));
            }
        }

        static Collision Describe(Collider other) => new Collision { collider = other, rigidbody = other.attachedRigidbody };

        /// <summary>To the scripts on the collider's object and, when the body is on a parent, on the body's object too.</summary>
        static void Deliver(Collider c, string message, object arg)
        {
            if (!Object.Alive(c)) return;
            var targets = new List<GameObject> { c.gameObject };
            var rb = c.attachedRigidbody;
            if (rb != null && rb.gameObject != c.gameObject) targets.Add(rb.gameObject);
            foreach (var g in targets)
                if (Object.Alive(g) && g.activeInHierarchy)
                    foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
                        if (Object.Alive(mb)) Messages.Call(mb, message, arg, true);
        }

        // ---- queries ----
        static IEnumerable<Collider> Candidates(int layerMask, QueryTriggerInteraction q)
        {
            bool triggers = q == QueryTriggerInteraction.Collide || q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers;
            return Live().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && (triggers || !c.isTrigger));
        }

        /// <summary>Slab test; a ray that starts inside a box (or on its face) does not hit it, as in Unity.</summary>
        internal static bool RayBox(Vector3 o, Vector3 d, Bounds b, float maxDistance, out float t)
        {
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            t = 0;
            Vector3 lo = b.min, hi = b.max;
            for (int k = 0; k < 3; k++)
            {
                float ok = o[k], dk = d[k];
                if (Math.Abs(dk) < 1e-9f) { if (ok < lo[k] || ok > hi[k]) return false; continue; }
                float t1 = (lo[k] - ok) / dk, t2 = (hi[k] - ok) / dk;
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > tmin) tmin = t1;
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            if (tmin < 1e-5f || tmin > maxDistance) return false;
            t = tmin;
            return true;
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var d = direction.normalized;
            if (d == Vector3.zero) return new RaycastHit[0];
            var hits = new List<RaycastHit>();
            foreach (var c in Candidates(layerMask, queryTriggerInteraction))
                if (c.ComputeBox().Ray(origin, d, maxDistance, out float t))
                    hits.Add(new RaycastHit { distance = t, collider = c });
            // Hits come back sorted nearest first here, while Unity gives RaycastAll results in no
            // set order.
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var all = RaycastAll(origin, direction, maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = all.Length > 0 ? all[0] : default;
            return all.Length > 0;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Raycast(origin, direction, out _, maxDistance, layerMask, queryTriggerInteraction);

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation = default, int layerMask = AllLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var q = orientation.x == 0 && orientation.y == 0 && orientation.z == 0 && orientation.w == 0 ? Quaternion.identity : orientation;
            var box = new Box(center, halfExtents, q);
            Bounds aabb = box.Bounds;
            return Candidates(layerMask, queryTriggerInteraction).Where(c => c.ComputeBox() is var b && b.Bounds.Intersects(aabb) && Box.Meet(b, box, out _, out _)).ToArray();
        }
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Candidates(layerMask, queryTriggerInteraction).Where(c => c.ComputeBox().SqrDistance(position) <= radius * radius).ToArray();
        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => OverlapSphere(position, radius, layerMask, queryTriggerInteraction).Length > 0;
    }
}
