// Stand-in for Unity's Collider, BoxCollider and SphereCollider: shapes placed by their object's
// transform (position, rotation and the scale of it and its parents) that Physics casts against
// and that overlap triggers.
using System;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled = true;

        /// <summary>A trigger is not solid; overlapping it sends OnTriggerEnter.</summary>
        public bool isTrigger;

        /// <summary>
        /// Sweeps a sphere of the given radius (0 for a plain ray) along the ray: the distance
        /// along it where the sphere first touches this collider, and the point touched. False
        /// when it never does or when it starts inside.
        /// </summary>
        internal abstract bool Cast(Ray ray, float radius, out float distance, out Vector3 point);

        /// <summary>The point of this collider nearest to the given one (that point when inside).</summary>
        internal abstract Vector3 ClosestPoint(Vector3 position);

        internal static bool Overlap(Collider a, Collider b)
        {
            if (a is SphereCollider sphereA)
            {
                return sphereA.Overlaps(b);
            }
            if (b is SphereCollider sphereB)
            {
                return sphereB.Overlaps(a);
            }
            return ((BoxCollider)a).BoundsOverlap((BoxCollider)b);
        }

        /// <summary>The scale of the object in the world: its own times its parents'.</summary>
        internal Vector3 WorldScale
        {
            get
            {
                Vector3 scale = Vector3.one;
                for (Transform t = transform; t != null; t = t.parent)
                {
                    scale = Vector3.Scale(scale, t.localScale);
                }
                return scale;
            }
        }

        internal Vector3 ToWorld(Vector3 local)
        {
            return transform.position + transform.rotation * Vector3.Scale(local, WorldScale);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        // The point in the box's own unscaled space, with the box's centre at the origin.
        private Vector3 ToBox(Vector3 world)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (world - transform.position);
            Vector3 scale = WorldScale;
            return new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z) - center;
        }

        internal override Vector3 ClosestPoint(Vector3 position)
        {
            Vector3 p = ToBox(position);
            Vector3 half = size * 0.5f;
            Vector3 clamped = new Vector3(
                Mathf.Clamp(p.x, -half.x, half.x),
                Mathf.Clamp(p.y, -half.y, half.y),
                Mathf.Clamp(p.z, -half.z, half.z));
            return ToWorld(clamped + center);
        }

        internal override bool Cast(Ray ray, float radius, out float distance, out Vector3 point)
        {
            distance = 0f;
            point = Vector3.zero;
            Vector3 scale = WorldScale;
            Vector3 o = ToBox(ray.origin);
            Vector3 d = Quaternion.Inverse(transform.rotation) * ray.direction;
            d = new Vector3(d.x / scale.x, d.y / scale.y, d.z / scale.z);
            // A swept sphere hits the box grown by its radius on every side.
            Vector3 half = size * 0.5f + new Vector3(radius / Math.Abs(scale.x), radius / Math.Abs(scale.y), radius / Math.Abs(scale.z));

            float enter = float.NegativeInfinity;
            float exit = float.PositiveInfinity;
            float[] os = { o.x, o.y, o.z };
            float[] ds = { d.x, d.y, d.z };
            float[] hs = { half.x, half.y, half.z };
            for (int axis = 0; axis < 3; axis++)
            {
                if (Math.Abs(ds[axis]) < 1e-8f)
                {
                    if (Math.Abs(os[axis]) > hs[axis])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (-hs[axis] - os[axis]) / ds[axis];
                float t2 = (hs[axis] - os[axis]) / ds[axis];
                enter = Math.Max(enter, Math.Min(t1, t2));
                exit = Math.Min(exit, Math.Max(t1, t2));
            }
            if (enter > exit || enter < 0f)
            {
                return false;
            }
            distance = enter;
            point = radius > 0f ? ClosestPoint(ray.GetPoint(enter)) : ray.GetPoint(enter);
            return true;
        }

        // The box's corners in the world, as lowest and highest x, y and z.
        private void WorldBounds(out Vector3 min, out Vector3 max)
        {
            min = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
            max = -min;
            Vector3 half = size * 0.5f;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = ToWorld(center + new Vector3(
                    (i & 1) == 0 ? -half.x : half.x,
                    (i & 2) == 0 ? -half.y : half.y,
                    (i & 4) == 0 ? -half.z : half.z));
                min = new Vector3(Math.Min(min.x, corner.x), Math.Min(min.y, corner.y), Math.Min(min.z, corner.z));
                max = new Vector3(Math.Max(max.x, corner.x), Math.Max(max.y, corner.y), Math.Max(max.z, corner.z));
            }
        }

        /// <summary>Two boxes overlap, plainly, when their world-aligned bounds do.</summary>
        internal bool BoundsOverlap(BoxCollider other)
        {
            Vector3 minA, maxA, minB, maxB;
            WorldBounds(out minA, out maxA);
            other.WorldBounds(out minB, out maxB);
            return minA.x <= maxB.x && minB.x <= maxA.x
                && minA.y <= maxB.y && minB.y <= maxA.y
                && minA.z <= maxB.z && minB.z <= maxA.z;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        private Vector3 WorldCenter { get { return ToWorld(center); } }

        // The radius scaled by the largest axis of the world scale, as Unity does.
        private float WorldRadius
        {
            get
            {
                Vector3 s = WorldScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            }
        }

        internal bool Overlaps(Collider other)
        {
            Vector3 c = WorldCenter;
            return Vector3.Distance(other.ClosestPoint(c), c) <= WorldRadius;
        }

        internal override Vector3 ClosestPoint(Vector3 position)
        {
            Vector3 c = WorldCenter;
            Vector3 offset = position - c;
            float r = WorldRadius;
            return offset.magnitude <= r ? position : c + offset.normalized * r;
        }

        internal override bool Cast(Ray ray, float radius, out float distance, out Vector3 point)
        {
            distance = 0f;
            point = Vector3.zero;
            Vector3 c = WorldCenter;
            float r = WorldRadius + radius;
            Vector3 oc = ray.origin - c;
            float b = Vector3.Dot(oc, ray.direction);
            float cc = oc.sqrMagnitude - r * r;
            float disc = b * b - cc;
            if (cc < 0f || disc < 0f)
            {
                return false;
            }
            float t = -b - (float)Math.Sqrt(disc);
            if (t < 0f)
            {
                return false;
            }
            distance = t;
            point = c + (ray.GetPoint(t) - c).normalized * WorldRadius;
            return true;
        }
    }
}
