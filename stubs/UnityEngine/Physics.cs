// Stand-in for Unity's physics queries: colliders in the scene answer rays (box colliders, the only kind the game adds).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        /// <summary>
        /// Computed even for a disabled collider or inactive object; Unity then gives an empty box.
        /// </summary>
        public Bounds bounds
        {
            get { return Geometry.TransformBounds(transform.localToWorldMatrix, LocalBounds()); }
        }

        internal virtual Bounds LocalBounds()
        {
            return new Bounds(Vector3.zero, Vector3.zero);
        }

        // The distance along the local ray to where it enters the collider, or a negative number for a miss.
        internal virtual float Intersect(Vector3 origin, Vector3 direction)
        {
            return -1f;
        }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds LocalBounds()
        {
            return new Bounds(center, size);
        }

        internal override float Intersect(Vector3 origin, Vector3 direction)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
            float[] o = { origin.x, origin.y, origin.z }, d = { direction.x, direction.y, direction.z };
            float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            for (int axis = 0; axis < 3; axis++)
            {
                if (Mathf.Abs(d[axis]) < 1e-12f)
                {
                    if (o[axis] < lo[axis] || o[axis] > hi[axis])
                    {
                        return -1f;
                    }
                    continue;
                }
                float t1 = (lo[axis] - o[axis]) / d[axis];
                float t2 = (hi[axis] - o[axis]) / d[axis];
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
            }
            if (far < near || far < 0f)
            {
                return -1f;
            }
            // A ray starting inside the box hits it at distance 0; Unity's raycasts miss a
            // collider that holds their origin.
            return Mathf.Max(near, 0f);
        }
    }

    /// <summary>
    /// Only stores the flags; unlike Unity, no gravity or forces move the object.
    /// </summary>
    public sealed class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        /// <summary>
        /// Always the collider's transform; Unity gives the attached Rigidbody's transform when
        /// there is one.
        /// </summary>
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static RaycastHit[] RaycastAll(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            Vector3 direction = ray.direction.normalized;
            foreach (Collider collider in World.FindObjects(typeof(Collider)).Cast<Collider>())
            {
                if (!collider.enabled || (layerMask & (1 << collider.gameObject.layer)) == 0)
                {
                    continue;
                }
                Matrix4x4 toLocal = collider.transform.worldToLocalMatrix;
                Vector3 localOrigin = toLocal.MultiplyPoint3x4(ray.origin);
                Vector3 localDirection = toLocal.MultiplyVector(direction);
                float t = collider.Intersect(localOrigin, localDirection);
                if (t < 0f)
                {
                    continue;
                }
                Vector3 point = collider.transform.TransformPoint(localOrigin + localDirection * t);
                float worldDistance = Vector3.Distance(ray.origin, point);
                if (worldDistance <= distance)
                {
                    hits.Add(new RaycastHit { point = point, distance = worldDistance, collider = collider });
                }
            }
            // Nearest first; Unity leaves RaycastAll's order undefined.
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit[] hits = RaycastAll(ray, distance, layerMask);
            hitInfo = hits.FirstOrDefault();
            return hits.Length > 0;
        }
    }
}
