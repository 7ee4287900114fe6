// Stand-in for Unity's Physics: ray and sphere casts against the colliders of the scene, and the
// trigger-enter messages sent each frame. There are no rigid bodies; colliders only stand still
// where their transforms put them.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        // Pairs of colliders, at least one a trigger, that overlapped at the last frame step.
        private static HashSet<(Collider, Collider)> overlapping = new HashSet<(Collider, Collider)>();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Cast(ray, 0f, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Cast(ray, 0f, out hitInfo, maxDistance, layerMask);
        }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance)
        {
            return Cast(ray, radius, out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        // The nearest hit, within maxDistance, of a sphere of the given radius (0 for a ray) swept
        // along the ray, among the enabled colliders of active objects on the layers of the mask.
        // As in Unity, a collider the cast starts inside is not hit.
        private static bool Cast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (Collider collider in Object.FindObjectsOfType<Collider>())
            {
                if (!collider.enabled || (layerMask & (1 << collider.gameObject.layer)) == 0)
                {
                    continue;
                }
                float distance;
                Vector3 point;
                if (collider.Cast(ray, radius, out distance, out point) && distance <= maxDistance
                    && (!found || distance < hitInfo.distance))
                {
                    hitInfo = new RaycastHit { collider = collider, distance = distance, point = point };
                    found = true;
                }
            }
            return found;
        }

        /// <summary>
        /// Sends OnTriggerEnter to both objects of every pair of colliders, at least one of them a
        /// trigger, that overlap now and did not at the last call. Each object gets the other's
        /// collider.
        /// </summary>
        internal static void StepTriggers()
        {
            List<Collider> colliders = new List<Collider>();
            foreach (Collider collider in Object.FindObjectsOfType<Collider>())
            {
                if (collider.enabled)
                {
                    colliders.Add(collider);
                }
            }

            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            List<(Collider, Collider)> entered = new List<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i];
                    Collider b = colliders[j];
                    if ((!a.isTrigger && !b.isTrigger) || a.gameObject == b.gameObject || !Collider.Overlap(a, b))
                    {
                        continue;
                    }
                    now.Add((a, b));
                    if (!overlapping.Contains((a, b)))
                    {
                        entered.Add((a, b));
                    }
                }
            }
            overlapping = now;

            foreach ((Collider a, Collider b) in entered)
            {
                a.gameObject.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
                b.gameObject.SendMessage("OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
