// Stand-in for UnityEngine.Physics (Unity engine): ray and overlap queries over the enabled colliders of active objects, and trigger enter/stay/exit after each FixedUpdate, once the wheel model (Rigidbody, Colliders.cs) has moved the bodies on wheels; no other dynamics.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    public partial struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
        public Transform transform => rigidbody != null ? rigidbody.transform : collider != null ? collider.transform : null;
    }

    public static partial class Physics
    {
        const int DefaultRaycastLayers = ~(1 << 2);

        // Enabled colliders of active objects with their world shapes, filtered by layer mask and trigger rule.
        static IEnumerable<(Collider col, Shape s)> Colliders(int layerMask, QueryTriggerInteraction qti)
        {
            // UseGlobal is treated here like Collide, so triggers are hit. This matches Unity only
            // while Physics.queriesHitTriggers keeps its default of true, because Unity reads that
            // setting instead.
            foreach (var c in Object.FindObjectsOfType<Collider>())
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.enabled && !(c.isTrigger && qti == QueryTriggerInteraction.Ignore) && c.GetShape(out var s))
                    yield return (c, s);
        }

        internal static bool Cast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction qti, GameObject skip = null)
        {
            hitInfo = default;
            Vector3 d = direction.normalized;
            if (d == Vector3.zero) return false;
            float best = maxDistance;
            bool any = false;
            foreach (var (c, s) in Colliders(layerMask, qti))
            {
                if (c.gameObject == skip || !s.aabb.IntersectRay(new Ray(origin, d), out float near) || near > best) continue;
                if (s.Ray(origin, d, out float t, out Vector3 n) && t <= best)
                {
                    best = t;
                    any = true;
                    hitInfo = new RaycastHit { point = origin + d * t, normal = n, distance = t, collider = c };
                }
            }
            return any;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(origin, direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Linecast(start, end, out _, layerMask, queryTriggerInteraction);
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(start, end - start, out hitInfo, (end - start).magnitude, layerMask, queryTriggerInteraction);

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = ~0, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Overlap(Shape.Box(center, orientation, halfExtents), layerMask, queryTriggerInteraction);
        internal static Collider[] Overlap(Shape q, int layerMask, QueryTriggerInteraction qti)
            => Colliders(layerMask, qti).Where(x => q.Overlaps(x.s)).Select(x => x.col).ToArray();

        // Triggers: pairs touching now versus at the last physics step; Unity's rule: one side a trigger, one side with a Rigidbody or CharacterController.
        sealed class PairEq : IEqualityComparer<(Collider, Collider)>
        {
            public bool Equals((Collider, Collider) x, (Collider, Collider) y) =>
                ReferenceEquals(x.Item1, y.Item1) && ReferenceEquals(x.Item2, y.Item2) || ReferenceEquals(x.Item1, y.Item2) && ReferenceEquals(x.Item2, y.Item1);
            public int GetHashCode((Collider, Collider) p) => RuntimeHelpers.GetHashCode(p.Item1) ^ RuntimeHelpers.GetHashCode(p.Item2);
        }
        static HashSet<(Collider, Collider)> touching = new(new PairEq());

        internal static void Init()
        {
            Host.AfterFixedUpdate += Rigidbody.StepWheels;
            Host.AfterFixedUpdate += StepTriggers;
            Host.ResetHooks += () => touching = new(new PairEq());
        }

        static void StepTriggers()
        {
            var all = Colliders(~0, QueryTriggerInteraction.Collide).Select(x => (x.col, x.s, rb: x.col.attachedRigidbody)).ToArray();
            var now = new HashSet<(Collider, Collider)>(new PairEq());
            for (int i = 0; i < all.Length; i++)
                for (int j = 0; j < all.Length && all[i].col.isTrigger; j++)
                {
                    var (x, y) = (all[i], all[j]);
                    if (y.col.isTrigger && j <= i || x.col.gameObject == y.col.gameObject) continue;
                    bool dx = x.rb != null || x.col is CharacterController, dy = y.rb != null || y.col is CharacterController;
                    if (!dx && !dy || x.rb != null && ReferenceEquals(x.rb, y.rb) || !x.s.Overlaps(y.s)) continue;
                    now.Add((x.col, y.col));
                }
            foreach (var p in touching.Where(p => !now.Contains(p)).ToArray()) Send("OnTriggerExit", p);
            foreach (var p in now) Send(touching.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter", p);
            touching = now;
        }

        // To both colliders' objects, and to an attached Rigidbody's object when it is another one.
        static void Send(string message, (Collider a, Collider b) p)
        {
            To(p.a, message, p.b);
            To(p.b, message, p.a);
        }
        static void To(Collider c, string message, Collider other)
        {
            if (!c.IsLive) return;
            var rb = c.attachedRigidbody;
            c.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            if (rb != null && rb.gameObject != c.gameObject) rb.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
        }
    }
}
