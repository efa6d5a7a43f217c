// Stand-in for Unity's engine (no drawing): UnityEngine.Mesh — vertices, triangles per submesh, uv, normals
// and bounds, and the meshes of the primitives (cube, sphere, cylinder). Front faces are clockwise, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0], m_Normals = new Vector3[0];
        Vector2[] m_UV = new Vector2[0];
        List<int[]> m_SubMeshes = new List<int[]>();
        Bounds m_Bounds;

        public Mesh() { m_Name = ""; }

        /// <summary>
        /// Any length is taken here, unlike Unity, which logs an error when the new array has fewer
        /// vertices than the triangles reference.
        /// </summary>
        public Vector3[] vertices { get => (Vector3[])m_Vertices.Clone(); set { m_Vertices = (Vector3[])(value ?? new Vector3[0]).Clone(); RecalculateBounds(); } }
        /// <summary>
        /// Normals and uv of any length are kept here, while Unity logs an error when either
        /// array's length differs from the vertex count.
        /// </summary>
        public Vector3[] normals { get => (Vector3[])m_Normals.Clone(); set => m_Normals = (Vector3[])(value ?? new Vector3[0]).Clone(); }
        public Vector2[] uv { get => (Vector2[])m_UV.Clone(); set => m_UV = (Vector2[])(value ?? new Vector2[0]).Clone(); }
        public Bounds bounds { get => m_Bounds; set => m_Bounds = value; }

        // All submeshes together; setting makes one submesh.
        public int[] triangles
        {
            get => m_SubMeshes.SelectMany(t => t).ToArray();
            // Indices are not checked against the vertex count here, while Unity logs an error for
            // indices that reference vertices out of range.
            set { m_SubMeshes = new List<int[]> { (int[])(value ?? new int[0]).Clone() }; RecalculateBounds(); }
        }
        public int subMeshCount
        {
            get => m_SubMeshes.Count;
            set
            {
                while (m_SubMeshes.Count < value) m_SubMeshes.Add(new int[0]);
                if (m_SubMeshes.Count > value) m_SubMeshes.RemoveRange(value, m_SubMeshes.Count - value);
            }
        }
        public void SetTriangles(int[] triangles, int submesh)
        {
            if (submesh < 0 || submesh >= m_SubMeshes.Count) { Debug.LogError("Failed setting triangles. Submesh index is out of bounds."); return; }
            m_SubMeshes[submesh] = (int[])triangles.Clone();
            RecalculateBounds();
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { m_Bounds = default; return; }
            Vector3 min = m_Vertices[0], max = m_Vertices[0];
            foreach (var v in m_Vertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
            m_Bounds = new Bounds((min + max) * 0.5f, max - min);
        }

        // Sum of the face normals at each vertex (a front face's normal is Cross(b - a, c - a)).
        public void RecalculateNormals()
        {
            var n = new Vector3[m_Vertices.Length];
            foreach (var tris in m_SubMeshes)
                for (int i = 0; i + 2 < tris.Length; i += 3)
                {
                    var f = Vector3.Cross(m_Vertices[tris[i + 1]] - m_Vertices[tris[i]], m_Vertices[tris[i + 2]] - m_Vertices[tris[i]]);
                    n[tris[i]] += f; n[tris[i + 1]] += f; n[tris[i + 2]] += f;
                }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            m_Normals = n;
        }

        internal Mesh Copy(string name)
        {
            var m = new Mesh { m_Name = name, m_Vertices = m_Vertices, m_Normals = m_Normals, m_UV = m_UV, m_Bounds = m_Bounds };
            m.m_SubMeshes = m_SubMeshes.Select(t => (int[])t.Clone()).ToList();
            return m;
        }
        internal override Object CloneAsset() => Copy(m_Name);

        // ---- primitives (centred at the origin; every triangle turned to face outwards)
        internal static Mesh CreatePrimitiveMesh(PrimitiveType type)
        {
            var v = new List<Vector3>(); var uv = new List<Vector2>(); var t = new List<int>();
            void Quad(Vector3 a, Vector3 b, Vector3 c, Vector3 d)
            {
                int i = v.Count;
                v.AddRange(new[] { a, b, c, d });
                uv.AddRange(new[] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) });
                t.AddRange(new[] { i, i + 1, i + 2, i, i + 2, i + 3 });
            }
            switch (type)
            {
                case PrimitiveType.Cube:
                    foreach (var n in new[] { Vector3.forward, Vector3.back, Vector3.right, Vector3.left, Vector3.up, Vector3.down })
                    {
                        var up = Math.Abs(n.y) > 0.5f ? Vector3.forward : Vector3.up;
                        var side = Vector3.Cross(n, up);
                        var c = n * 0.5f;
                        Quad(c + (-side - up) * 0.5f, c + (-side + up) * 0.5f, c + (side + up) * 0.5f, c + (side - up) * 0.5f);
                    }
                    break;
                case PrimitiveType.Sphere:
                    // This grid gives 17 × 25 = 425 sphere vertices, and the cylinder below gets
                    // 24 × 10 = 240, so the vertex counts differ from Unity's built-in sphere and
                    // cylinder.
                    const int lat = 16, lon = 24;
                    for (int i = 0; i <= lat; i++)
                        for (int j = 0; j <= lon; j++)
                        {
                            double th = Math.PI * i / lat, ph = 2 * Math.PI * j / lon;
                            v.Add(new Vector3((float)(Math.Sin(th) * Math.Cos(ph)), (float)Math.Cos(th), (float)(Math.Sin(th) * Math.Sin(ph))) * 0.5f);
                            uv.Add(new Vector2((float)j / lon, 1f - (float)i / lat));
                        }
                    for (int i = 0; i < lat; i++)
                        for (int j = 0; j < lon; j++)
                        {
                            int a = i * (lon + 1) + j, b = a + lon + 1;
                            t.AddRange(new[] { a, b, a + 1, a + 1, b, b + 1 });
                        }
                    break;
                case PrimitiveType.Cylinder:
                    const int seg = 24;
                    for (int j = 0; j < seg; j++)
                    {
                        double p0 = 2 * Math.PI * j / seg, p1 = 2 * Math.PI * (j + 1) / seg;
                        var d0 = new Vector3((float)Math.Cos(p0), 0, (float)Math.Sin(p0)) * 0.5f;
                        var d1 = new Vector3((float)Math.Cos(p1), 0, (float)Math.Sin(p1)) * 0.5f;
                        Quad(d0 + Vector3.down, d0 + Vector3.up, d1 + Vector3.up, d1 + Vector3.down);
                        foreach (var y in new[] { Vector3.up, Vector3.down })
                        {
                            int i = v.Count;
                            v.AddRange(new[] { y, y + d0, y + d1 });
                            uv.AddRange(new[] { new Vector2(0.5f, 0.5f), new Vector2(0.5f + d0.x, 0.5f + d0.z), new Vector2(0.5f + d1.x, 0.5f + d1.z) });
                            t.AddRange(new[] { i, i + 1, i + 2 });
                        }
                    }
                    break;
            }
            for (int i = 0; i < t.Count; i += 3)
            {
                Vector3 a = v[t[i]], b = v[t[i + 1]], c = v[t[i + 2]];
                if (Vector3.Dot(Vector3.Cross(b - a, c - a), a + b + c) < 0) (t[i + 1], t[i + 2]) = (t[i + 2], t[i + 1]);
            }
            var mesh = new Mesh { name = type.ToString(), vertices = v.ToArray(), uv = uv.ToArray(), triangles = t.ToArray() };
            mesh.RecalculateNormals();
            return mesh;
        }
    }
}
