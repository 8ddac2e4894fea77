// A stand-in for the Unity engine: box colliders, trigger messages and raycasts against collider bounds (rotation ignored).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public abstract Bounds bounds { get; }
        internal override bool Enabled => enabled;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        /// <summary>
        /// Ignores the transform's rotation and scale, unlike Unity, whose world bounds enclose the
        /// scaled and rotated box.
        /// </summary>
        public override Bounds bounds => new Bounds(transform.position + center, size);
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        // The nearest collider whose box the ray enters within maxDistance (a box holding the origin is not hit).
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            bool found = false;
            Vector3 d = direction.normalized;
            float[] o = { origin.x, origin.y, origin.z }, v = { d.x, d.y, d.z };
            // Every enabled collider is tested with no layer filter, unlike Unity, whose default
            // mask skips the Ignore Raycast layer.
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.On)
                {
                    continue;
                }
                Vector3 min = c.bounds.min, max = c.bounds.max;
                float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                int axis = -1;
                bool miss = false;
                for (int i = 0; i < 3; i++)
                {
                    if (v[i] == 0)
                    {
                        miss |= o[i] < lo[i] || o[i] > hi[i];
                        continue;
                    }
                    float t1 = (lo[i] - o[i]) / v[i], t2 = (hi[i] - o[i]) / v[i];
                    if (t1 > t2)
                    {
                        (t1, t2) = (t2, t1);
                    }
                    if (t1 > near)
                    {
                        near = t1;
                        axis = i;
                    }
                    far = Math.Min(far, t2);
                }
                if (miss || axis < 0 || near > far || near < 0 || near > maxDistance || found && near >= hitInfo.distance)
                {
                    continue;
                }
                var n = new float[3];
                n[axis] = v[axis] > 0 ? -1 : 1;
                hitInfo = new RaycastHit { point = origin + d * near, normal = new Vector3(n[0], n[1], n[2]), distance = near, collider = c };
                found = true;
            }
            return found;
        }

        // Trigger enter/stay/exit to both objects while the bounds of a trigger and another collider overlap.
        internal static void Simulate()
        {
            var cols = Array.FindAll(Object.FindObjectsOfType<Collider>(), c => c.On);
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < cols.Length; i++)
            {
                for (int j = i + 1; j < cols.Length; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    // No Rigidbody is needed for trigger messages here, unlike Unity, where one
                    // collider of the pair must have one.
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && a.bounds.Intersects(b.bounds))
                    {
                        now.Add(a.seq < b.seq ? (a, b) : (b, a));
                    }
                }
            }
            foreach (var (a, b) in touching)
            {
                if (!now.Contains((a, b)) && a.On && b.On)
                {
                    EngineLoop.Message(a.gameObject, "OnTriggerExit", b);
                    EngineLoop.Message(b.gameObject, "OnTriggerExit", a);
                }
            }
            foreach (var (a, b) in now)
            {
                string message = touching.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter";
                EngineLoop.Message(a.gameObject, message, b);
                EngineLoop.Message(b.gameObject, message, a);
            }
            touching = now;
        }

        internal static void Clear() => touching.Clear();
    }
}
