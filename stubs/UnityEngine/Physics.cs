// Stand-in for UnityEngine (Unity engine API): box and sphere colliders, Rigidbody and Physics.Raycast in world space.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform => collider?.transform;
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        // origin + dir * t, dir unit length, in world space.
        internal virtual bool Hit(Vector3 origin, Vector3 dir, float maxDistance, out RaycastHit hit)
        {
            // A collider that is not a box or a sphere and does not override Hit is never hit by
            // Raycast in this stub, while Unity tests every enabled collider shape.
            hit = default;
            return false;
        }
        protected static float Div(float a, float b) => b == 0 ? 0 : a / b;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        // Slab test in the collider's local (rotated, scaled) space; the hit goes back to world space.
        internal override bool Hit(Vector3 origin, Vector3 dir, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            Transform t = transform;
            Vector3 o = t.InverseTransformPoint(origin), d = t.InverseTransformPoint(origin + dir) - o;
            Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = -1;
            float sign = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f) { if (o[i] < min[i] || o[i] > max[i]) return false; continue; }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i], s = -1;
                if (t1 > t2) { (t1, t2) = (t2, t1); s = 1; }
                if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            if (tmin < 0) return false;
            Vector3 wp = t.TransformPoint(o + d * tmin);
            float dist = Vector3.Distance(origin, wp);
            if (dist > maxDistance) return false;
            Vector3 ln = Vector3.zero, ls = t.lossyScale;
            ln[axis] = sign;
            Vector3 wn = t.rotation * new Vector3(Div(ln.x, ls.x), Div(ln.y, ls.y), Div(ln.z, ls.z));
            hit = new RaycastHit { point = wp, distance = dist, normal = wn.normalized, collider = this };
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        // Radius scaled by the largest axis, as Unity does.
        internal override bool Hit(Vector3 origin, Vector3 dir, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            Vector3 s = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            Vector3 c = transform.TransformPoint(center), oc = origin - c;
            float b = Vector3.Dot(oc, dir), q = oc.sqrMagnitude - r * r, disc = b * b - q;
            if (disc < 0 || q <= 0) return false;
            float t = -b - (float)Math.Sqrt(disc);
            if (t < 0 || t > maxDistance) return false;
            Vector3 p = origin + dir * t;
            hit = new RaycastHit { point = p, distance = t, normal = (p - c).normalized, collider = this };
            return true;
        }
    }

    /// <summary>
    /// velocity and isKinematic are plain stored values in this class, whereas in Unity the physics
    /// simulation moves a non-kinematic body by its velocity and changes it under gravity and
    /// collisions.
    /// </summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public bool isKinematic { get; set; }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        // The nearest hit among the enabled colliders on active objects whose layer is in the mask.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            bool any = false;
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero) return false;
            foreach (Object o in Engine.LiveObjects(typeof(Collider), false))
            {
                Collider c = (Collider)o;
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.Hit(origin, dir, maxDistance, out RaycastHit h) && (!any || h.distance < hitInfo.distance)) { hitInfo = h; any = true; }
            }
            return any;
        }
    }
}
