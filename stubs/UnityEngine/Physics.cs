// Stand-in for Unity's engine (no drawing): Physics raycasts, RaycastHit and the colliders. Box and sphere
// colliders are hit by their shape (not from inside), mesh and capsule colliders by their mesh's triangles
// (both sides); only enabled colliders on active objects in the layer mask count; nearest hit first.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Collider, normal and distance are filled by Cast but, unlike Unity's RaycastHit, only point
    /// and transform are exposed.
    /// </summary>
    public struct RaycastHit
    {
        internal Collider m_Collider;
        internal Vector3 m_Point, m_Normal;
        internal float m_Distance;
        public Vector3 point => m_Point;
        public Transform transform => m_Collider?.transform;
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = Cast(origin, direction, maxDistance, layerMask);
            hitInfo = hits.FirstOrDefault();
            return hits.Count > 0;
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        /// <summary>
        /// Sorted nearest first here, whereas Unity's RaycastAll gives its hits in no guaranteed
        /// order.
        /// </summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Cast(origin, direction, maxDistance, layerMask).ToArray();

        static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            if (direction.sqrMagnitude < 1e-12f) return hits;
            var d = direction.normalized;
            foreach (var go in EngineLoop.Objects.ToArray())
            {
                if ((layerMask & (1 << go.layer)) == 0 || !go.activeInHierarchy) continue;
                foreach (var c in go.m_Components.OfType<Collider>())
                    if (c.enabled && c.Intersect(origin, d, out float t, out Vector3 n) && t <= maxDistance)
                        hits.Add(new RaycastHit { m_Collider = c, m_Distance = t, m_Point = origin + d * t, m_Normal = n });
            }
            return hits.OrderBy(h => h.m_Distance).ToList();
        }

        // World-space box around a local box of t.
        internal static Bounds WorldBounds(Transform t, Bounds local)
        {
            Vector3 min = local.min, max = local.max, wmin = Vector3.zero, wmax = Vector3.zero;
            for (int i = 0; i < 8; i++)
            {
                var p = t.TransformPoint(new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z));
                wmin = i == 0 ? p : Vector3.Min(wmin, p);
                wmax = i == 0 ? p : Vector3.Max(wmax, p);
            }
            return new Bounds((wmin + wmax) * 0.5f, wmax - wmin);
        }

        // Nearest hit of the ray with the triangles (both sides), in world space.
        internal static bool IntersectMesh(Transform tr, Mesh mesh, Vector3 o, Vector3 d, out float tHit, out Vector3 normal)
        {
            tHit = float.PositiveInfinity; normal = Vector3.zero;
            if (mesh == null) return false;
            var v = mesh.vertices.Select(tr.TransformPoint).ToArray();
            var tris = mesh.triangles;
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                Vector3 a = v[tris[i]], e1 = v[tris[i + 1]] - a, e2 = v[tris[i + 2]] - a;
                var p = Vector3.Cross(d, e2);
                float det = Vector3.Dot(e1, p);
                if (Math.Abs(det) < 1e-12f) continue;
                float inv = 1f / det;
                var s = o - a;
                float u = Vector3.Dot(s, p) * inv;
                if (u < 0f || u > 1f) continue;
                var q = Vector3.Cross(s, e1);
                float w = Vector3.Dot(d, q) * inv;
                if (w < 0f || u + w > 1f) continue;
                float t = Vector3.Dot(e2, q) * inv;
                if (t <= 1e-6f || t >= tHit) continue;
                tHit = t;
                normal = Vector3.Cross(e1, e2).normalized;
                if (Vector3.Dot(normal, d) > 0) normal = -normal;
            }
            return tHit < float.PositiveInfinity;
        }
    }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public Bounds bounds => WorldBounds();
        internal virtual Bounds WorldBounds() => new Bounds(transform.position, Vector3.zero);
        internal virtual bool Intersect(Vector3 o, Vector3 d, out float t, out Vector3 normal) { t = 0; normal = Vector3.zero; return false; }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Center = Vector3.zero, m_Size = Vector3.one;
        public Vector3 size { get => m_Size; set => m_Size = value; }

        internal override Bounds WorldBounds() => Physics.WorldBounds(transform, new Bounds(m_Center, m_Size));

        // Slab test in the collider's local frame; t stays the world distance because the map is affine.
        internal override bool Intersect(Vector3 o, Vector3 d, out float t, out Vector3 normal)
        {
            t = 0; normal = Vector3.zero;
            Vector3 lo3 = transform.InverseTransformPoint(o), ld3 = transform.InverseTransformPoint(o + d) - lo3;
            Vector3 min3 = m_Center - m_Size * 0.5f, max3 = m_Center + m_Size * 0.5f;
            float[] lo = { lo3.x, lo3.y, lo3.z }, ld = { ld3.x, ld3.y, ld3.z }, min = { min3.x, min3.y, min3.z }, max = { max3.x, max3.y, max3.z };
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            int axis = -1; float sign = 0;
            for (int i = 0; i < 3; i++)
            {
                float oi = lo[i], di = ld[i];
                if (Math.Abs(di) < 1e-12f) { if (oi < min[i] || oi > max[i]) return false; continue; }
                float t1 = (min[i] - oi) / di, t2 = (max[i] - oi) / di;
                float s = -1f;
                if (t1 > t2) { (t1, t2) = (t2, t1); s = 1f; }
                if (t1 > tMin) { tMin = t1; axis = i; sign = s; }
                if (t2 < tMax) tMax = t2;
                if (tMin > tMax) return false;
            }
            if (tMin < 0f || axis < 0) return false;   // starts inside (or behind)
            var ln = new Vector3(axis == 0 ? sign : 0f, axis == 1 ? sign : 0f, axis == 2 ? sign : 0f);
            var ls = transform.lossyScale;
            normal = transform.TransformDirection(new Vector3(ln.x / ls.x, ln.y / ls.y, ln.z / ls.z)).normalized;
            t = tMin;
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        [SerializeField] Vector3 m_Center = Vector3.zero;
        [SerializeField] float m_Radius = 0.5f;

        float WorldRadius { get { var s = transform.lossyScale; return m_Radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
        internal override Bounds WorldBounds() => new Bounds(transform.TransformPoint(m_Center), Vector3.one * (2f * WorldRadius));

        internal override bool Intersect(Vector3 o, Vector3 d, out float t, out Vector3 normal)
        {
            t = 0; normal = Vector3.zero;
            var c = transform.TransformPoint(m_Center);
            float r = WorldRadius;
            var oc = o - c;
            float b = Vector3.Dot(oc, d), cc = Vector3.Dot(oc, oc) - r * r;
            if (cc < 0f) return false;   // starts inside
            float disc = b * b - cc;
            if (disc < 0f) return false;
            t = -b - (float)Math.Sqrt(disc);
            if (t < 0f) return false;
            normal = (o + d * t - c).normalized;
            return true;
        }
    }

    public class CapsuleCollider : Collider
    {
        [SerializeField] Vector3 m_Center = Vector3.zero;
        [SerializeField] float m_Radius = 0.5f, m_Height = 2f;
        [SerializeField] int m_Direction = 1;

        /// <summary>
        /// With no MeshFilter or no mesh on it, IntersectMesh gets null and the capsule is never
        /// hit, unlike Unity, which tests the capsule shape itself.
        /// </summary>
        Mesh Shape => GetComponent<MeshFilter>()?.sharedMesh;
        internal override Bounds WorldBounds()
        {
            float d = 2f * m_Radius, h = Math.Max(m_Height, d);
            var size = new Vector3(m_Direction == 0 ? h : d, m_Direction == 1 ? h : d, m_Direction == 2 ? h : d);
            return Physics.WorldBounds(transform, new Bounds(m_Center, size));
        }
        // Hit by the triangles of the object's mesh.
        internal override bool Intersect(Vector3 o, Vector3 d, out float t, out Vector3 normal) =>
            Physics.IntersectMesh(transform, Shape, o, d, out t, out normal);
    }

    public class MeshCollider : Collider
    {
        [SerializeField] internal Mesh m_Mesh;
        /// <summary>
        /// Only stored: hits still use the mesh triangles on both sides, where Unity tests a convex
        /// collider as its convex hull.
        /// </summary>
        [SerializeField] bool m_Convex;
        public Mesh sharedMesh { get => m_Mesh; set => m_Mesh = value; }
        public bool convex { get => m_Convex; set => m_Convex = value; }

        Mesh Shape => m_Mesh != null ? m_Mesh : GetComponent<MeshFilter>()?.sharedMesh;
        internal override Bounds WorldBounds() => Shape == null ? base.WorldBounds() : Physics.WorldBounds(transform, Shape.bounds);
        internal override bool Intersect(Vector3 o, Vector3 d, out float t, out Vector3 normal) =>
            Physics.IntersectMesh(transform, Shape, o, d, out t, out normal);
    }
}
