// Stand-in for UnityEngine.Physics (Unity engine): ray, overlap and box-cast queries against the colliders' world shapes, and the step that sends trigger and collision messages; no forces, nothing falls.
using System;
using System.Collections.Generic;
using N = System.Numerics;

namespace UnityEngine
{
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;
        internal const float DefaultContactOffset = 0.01f;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        /// <summary>Whether queries with QueryTriggerInteraction.UseGlobal see triggers.</summary>
        public static bool queriesHitTriggers { get; set; } = true;

        // ---- registry (kept by the colliders' and joints' add/remove hooks) ----

        static readonly List<Collider> colliders = new List<Collider>();
        static readonly HashSet<Collider> registered = new HashSet<Collider>(ReferenceEqualityComparer.Instance);
        static readonly Dictionary<Collider, int> ids = new Dictionary<Collider, int>(ReferenceEqualityComparer.Instance);
        static readonly List<Joint> joints = new List<Joint>();
        static readonly HashSet<long> ignored = new HashSet<long>();
        static Dictionary<long, Touch> touching = new Dictionary<long, Touch>(), spare = new Dictionary<long, Touch>();
        // Reused by each step.
        static readonly List<Live> live = new List<Live>();
        static readonly List<(Touch, string)> events = new List<(Touch, string)>();
        static int lastId;
        static readonly int inMoveLayer = LayerMask.NameToLayer("InMove");

        struct Touch
        {
            public Collider A, B;
            public bool Trigger;
        }

        internal static void Register(Collider c)
        {
            if (registered.Add(c)) colliders.Add(c);
        }

        internal static void Unregister(Collider c)
        {
            if (registered.Remove(c)) colliders.Remove(c);
            ids.Remove(c);
        }

        internal static void RegisterJoint(Joint j)
        {
            if (!joints.Contains(j)) joints.Add(j);
        }

        internal static void UnregisterJoint(Joint j) => joints.Remove(j);

#pragma warning disable CA2255 // hooks the engine's reset when the assembly loads
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void HookReset() => Engine.Resetting += ResetState;
#pragma warning restore CA2255

        /// <summary>Forgets every collider, joint, ignored pair and contact (on Engine.Reset).</summary>
        internal static void ResetState()
        {
            colliders.Clear(); registered.Clear(); ids.Clear(); joints.Clear(); ignored.Clear(); touching.Clear();
            gravity = new Vector3(0f, -9.81f, 0f);
            queriesHitTriggers = true;
        }

        static long PairKey(int a, int b) => a < b ? ((long)a << 32) | (uint)b : ((long)b << 32) | (uint)a;

        static int IdOf(Collider c)
        {
            if (ReferenceEquals(c, null)) return 0;
            if (!ids.TryGetValue(c, out int id)) ids[c] = id = ++lastId;
            return id;
        }

        /// <summary>Makes the two colliders pass through each other (no contacts, no messages) or undoes it.</summary>
        public static void IgnoreCollision(Collider collider1, Collider collider2) => IgnoreCollision(collider1, collider2, true);

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
        {
            if (collider1 == null || collider2 == null) return;
            long key = PairKey(IdOf(collider1), IdOf(collider2));
            if (ignore) ignored.Add(key); else ignored.Remove(key);
        }

        // ---- queries ----

        static List<Collider> Candidates(int layerMask, QueryTriggerInteraction qti)
        {
            bool triggers = qti == QueryTriggerInteraction.Collide || (qti == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            var list = new List<Collider>();
            foreach (var c in colliders.ToArray())
            {
                if (ReferenceEquals(c, null) || !c.IsLive) continue;
                if (c.isTrigger && !triggers) continue;
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                list.Add(c);
            }
            return list;
        }

        internal static bool RaycastOne(Collider c, PhysicsShape s, N.Vector3 o, N.Vector3 d, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            if (!s.Raycast(o, d, maxDistance, out float t, out N.Vector3 n)) return false;
            N.Vector3 p = o + d * t;
            hit.colliderField = c;
            hit.point = PhysicsShape.U(p);
            hit.normal = PhysicsShape.U(n);
            hit.distance = t;
            if (c is MeshCollider) hit.textureCoord = s.FaceUV(p, n);
            return true;
        }

        static List<RaycastHit> RayHits(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction qti)
        {
            var hits = new List<RaycastHit>();
            N.Vector3 d = PhysicsShape.V(direction);
            if (d.LengthSquared() < 1e-12f || maxDistance < 0f || float.IsNaN(maxDistance)) return hits;
            d = N.Vector3.Normalize(d);
            N.Vector3 o = PhysicsShape.V(origin);
            foreach (var c in Candidates(layerMask, qti))
                if (RaycastOne(c, c.GetShape(), o, d, maxDistance, out var hit)) hits.Add(hit);
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        /// <summary>The nearest hit along the ray.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var hits = RayHits(origin, direction, maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = hits.Count > 0 ? hits[0] : default;
            return hits.Count > 0;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);

        /// <summary>Every hit along the ray (nearest first; Unity leaves the order open).</summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => RayHits(origin, direction, maxDistance, layerMask, queryTriggerInteraction).ToArray();

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => RaycastAll(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction);

        /// <summary>Colliders touching or inside the sphere.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var q = PhysicsShape.MakeSphere(PhysicsShape.V(position), radius);
            return Overlapping(q, layerMask, queryTriggerInteraction);
        }

        /// <summary>Colliders touching or inside the oriented box.</summary>
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = AllLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var q = PhysicsShape.MakeBox(PhysicsShape.V(center), PhysicsShape.Q(orientation), PhysicsShape.V(halfExtents));
            return Overlapping(q, layerMask, queryTriggerInteraction);
        }

        static Collider[] Overlapping(PhysicsShape q, int layerMask, QueryTriggerInteraction qti)
        {
            var found = new List<Collider>();
            foreach (var c in Candidates(layerMask, qti))
                if (PhysicsShape.Overlap(c.GetShape(), q)) found.Add(c);
            return found.ToArray();
        }

        /// <summary>
        /// Sweeps the oriented box along direction; every collider it meets within maxDistance (spheres and
        /// capsules as their boxes). One already overlapping at the start has distance 0 and point zero, as in Unity.
        /// </summary>
        public static RaycastHit[] BoxCastAll(Vector3 center, Vector3 halfExtents, Vector3 direction,
            Quaternion orientation = default, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var hits = new List<RaycastHit>();
            N.Vector3 d = PhysicsShape.V(direction);
            if (d.LengthSquared() < 1e-12f) return hits.ToArray();
            d = N.Vector3.Normalize(d);
            N.Quaternion rot = PhysicsShape.Q(orientation);
            if (rot.LengthSquared() < 1e-12f) rot = N.Quaternion.Identity;
            var q = PhysicsShape.MakeBox(PhysicsShape.V(center), N.Quaternion.Normalize(rot), PhysicsShape.V(halfExtents));
            foreach (var c in Candidates(layerMask, queryTriggerInteraction))
            {
                var s = c.GetShape();
                if (!s.SweepBox(q, d, maxDistance, out float t, out N.Vector3 n)) continue;
                var hit = new RaycastHit { colliderField = c, distance = t, normal = PhysicsShape.U(n) };
                if (t > 0f) hit.point = PhysicsShape.U(s.ClosestPoint(q.Center + d * t));
                hits.Add(hit);
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        // ---- the step ----

        struct Live
        {
            public Collider C;
            public int Id;
            public PhysicsShape Shape;
            public N.Vector3 Min, Max;          // bounds grown by the contact offset
            public Rigidbody Body;
        }

        /// <summary>
        /// One physics step (called by the engine loop after FixedUpdate): finds the pairs that touch now,
        /// compares them with the last step and sends OnTriggerEnter/Stay/Exit or OnCollisionEnter/Stay/Exit.
        /// Triggers need a Rigidbody on one side, collisions a non-kinematic one; colliders of one body, pairs
        /// set to ignore each other and bodies joined by a joint (enableCollision off) never touch.
        /// A collider destroyed, disabled or deactivated while touching gets no Exit, as in Unity.
        /// A collider on the InMove layer (a moving item) touches nothing, as the game's layer collision matrix has it,
        /// and like one deactivated gets no Exit for the contacts it leaves.
        /// </summary>
        internal static void Simulate(float dt)
        {
            // live colliders, sorted along x for the sweep
            live.Clear();
            for (int i = colliders.Count - 1; i >= 0; i--)
                if (colliders[i] == null) Unregister(colliders[i]);
            foreach (var c in colliders)
            {
                if (!c.IsLive || InMove(c)) continue;
                var s = c.GetShape();
                s.GetAabb(out var min, out var max);
                var grow = new N.Vector3(Math.Max(0f, c.contactOffset));
                live.Add(new Live { C = c, Id = IdOf(c), Shape = s, Min = min - grow, Max = max + grow, Body = c.attachedRigidbody });
            }
            live.Sort((a, b) => a.Min.X.CompareTo(b.Min.X));

            var joined = new HashSet<(Rigidbody, Rigidbody)>();
            joints.RemoveAll(j => j == null);
            foreach (var j in joints)
            {
                if (j.enableCollision || j.connectedBody == null || !j.gameObject.activeInHierarchy) continue;
                var own = j.GetComponent<Rigidbody>();
                if (own == null) continue;
                joined.Add((own, j.connectedBody));
                joined.Add((j.connectedBody, own));
            }

            var now = spare;
            now.Clear();
            for (int i = 0; i < live.Count; i++)
            {
                Live a = live[i];
                for (int k = i + 1; k < live.Count && live[k].Min.X <= a.Max.X; k++)
                {
                    Live b = live[k];
                    if (a.Body == null && b.Body == null) continue;
                    if (ReferenceEquals(a.Body, b.Body)) continue;
                    if (a.Min.Y > b.Max.Y || b.Min.Y > a.Max.Y || a.Min.Z > b.Max.Z || b.Min.Z > a.Max.Z) continue;
                    long key = PairKey(a.Id, b.Id);
                    if (ignored.Contains(key)) continue;
                    if (a.Body != null && b.Body != null && joined.Contains((a.Body, b.Body))) continue;
                    bool trigger = a.C.isTrigger || b.C.isTrigger;
                    if (!trigger && !Dynamic(a.Body) && !Dynamic(b.Body)) continue;
                    bool touch = trigger
                        ? PhysicsShape.Overlap(a.Shape, b.Shape)
                        : PhysicsShape.Overlap(a.Shape.Inflated(Math.Max(0f, a.C.contactOffset) + Math.Max(0f, b.C.contactOffset)), b.Shape);
                    if (touch) now[key] = new Touch { A = a.C, B = b.C, Trigger = trigger };
                }
            }

            // compare with the last step, then send (handlers may change the scene, so the events are collected first)
            events.Clear();
            foreach (var kv in touching)
            {
                Touch old = kv.Value;
                bool gone = !now.TryGetValue(kv.Key, out Touch cur) || cur.Trigger != old.Trigger;
                if (gone && old.A.IsLive && old.B.IsLive && !InMove(old.A) && !InMove(old.B)) events.Add((old, "Exit"));
            }
            foreach (var kv in now)
            {
                Touch cur = kv.Value;
                bool stays = touching.TryGetValue(kv.Key, out Touch old) && old.Trigger == cur.Trigger;
                if (!stays) events.Add((cur, "Enter"));
                else if (!Asleep(cur.A) || !Asleep(cur.B)) events.Add((cur, "Stay"));
            }
            spare = touching;
            touching = now;

            foreach (var (t, phase) in events)
            {
                if (t.Trigger)
                {
                    SendBoth(t.A, "OnTrigger" + phase, t.B);
                    SendBoth(t.B, "OnTrigger" + phase, t.A);
                }
                else
                {
                    string method = "OnCollision" + phase;
                    if (Listens(t.A, method)) SendBoth(t.A, method, MakeCollision(t.A, t.B));
                    if (Listens(t.B, method)) SendBoth(t.B, method, MakeCollision(t.B, t.A));
                }
            }
        }

        static bool InMove(Collider c) => c.gameObject.layer == inMoveLayer;

        static bool Dynamic(Rigidbody rb) => rb != null && !rb.isKinematic;

        static bool Asleep(Collider c)
        {
            var rb = c.attachedRigidbody;
            return rb == null || rb.IsSleeping();
        }

        // Whether a script on the collider's object or its body's object takes the message.
        static bool Listens(Collider receiver, string method)
        {
            if (receiver == null) return false;
            var rb = receiver.attachedRigidbody;
            return Messages.Listens(receiver.gameObject, method) || (rb != null && Messages.Listens(rb.gameObject, method));
        }

        // To the collider's object and, when it is elsewhere, to its Rigidbody's object.
        static void SendBoth(Collider receiver, string method, object arg)
        {
            if (receiver == null) return;
            GameObject go = receiver.gameObject;
            Messages.Send(go, method, arg);
            var rb = receiver.attachedRigidbody;
            if (rb != null && !ReferenceEquals(rb.gameObject, go)) Messages.Send(rb.gameObject, method, arg);
        }

        // The collision as `self` sees it: the other collider, the other's velocity relative to self,
        // and one contact at the middle of the bounds' overlap, its normal pointing from other to self.
        static Collision MakeCollision(Collider self, Collider other)
        {
            var col = new Collision { colliderField = other };
            if (self == null || other == null) return col;
            Rigidbody rs = self.attachedRigidbody, ro = other.attachedRigidbody;
            col.relativeVelocityField = (ro != null ? ro.velocity : Vector3.zero) - (rs != null ? rs.velocity : Vector3.zero);
            self.GetShape().GetAabb(out var amin, out var amax);
            other.GetShape().GetAabb(out var bmin, out var bmax);
            N.Vector3 lo = N.Vector3.Max(amin, bmin), hi = N.Vector3.Min(amax, bmax), overlap = hi - lo;
            N.Vector3 dc = (amin + amax) - (bmin + bmax);
            N.Vector3 normal;
            if (overlap.X <= overlap.Y && overlap.X <= overlap.Z) normal = new N.Vector3(dc.X >= 0f ? 1f : -1f, 0f, 0f);
            else if (overlap.Y <= overlap.Z) normal = new N.Vector3(0f, dc.Y >= 0f ? 1f : -1f, 0f);
            else normal = new N.Vector3(0f, 0f, dc.Z >= 0f ? 1f : -1f);
            col.contactsField = new[] { new ContactPoint { pointField = PhysicsShape.U((lo + hi) * 0.5f), normalField = PhysicsShape.U(normal), thisField = self, otherField = other } };
            return col;
        }
    }
}
