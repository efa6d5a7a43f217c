// Stand-in for the CSG (constructive solid geometry) library's CSGRuntime.Subtract: it cuts the object's
// box out of the wall's box-shaped solid in the wall's local frame (wall mesh: a box, local x along the
// wall, y height, z thickness). The wall's solid is read back from its mesh (any union of axis-aligned
// boxes, so earlier openings stay), split on a grid through every vertex and the cut box; the cells left
// after the cut give the outer faces. The result is ONE mesh with
// six face submeshes in the wall's material order:
//   0 back (-z), 1 top (+y), 2 front (+z), 3 bottom (-y), 4 left (-x), 5 right (+x);
// each quad (an opening's inner faces too) goes into the submesh of its normal.
using System.Collections.Generic;
using UnityEngine;

public static class CSGRuntime
{
    // Face f: normal axis and sign, in submesh order.
    private static readonly int[] FaceAxis = { 2, 1, 2, 1, 0, 0 };
    private static readonly int[] FaceSign = { -1, 1, 1, -1, -1, 1 };

    /// <summary>
    /// A copy of the wall (same pose, parent, components and values, no children) whose mesh is the wall
    /// minus the object's box; null when they don't overlap.
    /// </summary>
    public static GameObject Subtract(GameObject wall, GameObject obj)
    {
        MeshFilter filter = WallFilter(wall);
        if (filter == null || filter.sharedMesh == null || obj == null)
        {
            return null;
        }
        Mesh wallMesh = filter.sharedMesh;
        Transform frame = filter.transform;
        Bounds wb = wallMesh.bounds;
        float[] wmin = { wb.min.x, wb.min.y, wb.min.z };
        float[] wmax = { wb.max.x, wb.max.y, wb.max.z };
        float[] eps = new float[3];
        float[] cmin = new float[3], cmax = new float[3];
        if (!ObjectBox(obj, frame, cmin, cmax))
        {
            return null;
        }
        for (int a = 0; a < 3; a++)
        {
            eps[a] = Mathf.Max(wmax[a] - wmin[a], 1e-6f) * 1e-4f;
            cmin[a] = Mathf.Max(cmin[a], wmin[a]);
            cmax[a] = Mathf.Min(cmax[a], wmax[a]);
            if (cmax[a] - cmin[a] <= eps[a])
            {
                return null;
            }
        }

        // Grid through the wall's vertices and the cut box.
        Vector3[] verts = wallMesh.vertices;
        int[] tris = wallMesh.triangles;
        float[][] grid = new float[3][];
        for (int a = 0; a < 3; a++)
        {
            var values = new List<float> { cmin[a], cmax[a], wmin[a], wmax[a] };
            foreach (Vector3 v in verts)
            {
                values.Add(Axis(v, a));
            }
            values.Sort();
            var merged = new List<float>();
            foreach (float x in values)
            {
                if (merged.Count == 0 || x - merged[merged.Count - 1] > eps[a])
                {
                    merged.Add(x);
                }
            }
            grid[a] = merged.ToArray();
        }
        int nx = grid[0].Length - 1, ny = grid[1].Length - 1, nz = grid[2].Length - 1;

        // The wall's solid: faces perpendicular to x mark the cells they cover on their plane,
        // then parity along x (a set, so the two triangles of a quad count once).
        var onPlane = new bool[nx + 1, ny, nz];
        for (int t = 0; t + 2 < tris.Length; t += 3)
        {
            Vector3 p0 = verts[tris[t]], p1 = verts[tris[t + 1]], p2 = verts[tris[t + 2]];
            int i = Snap(grid[0], p0.x, eps[0]);
            if (i < 0 || Snap(grid[0], p1.x, eps[0]) != i || Snap(grid[0], p2.x, eps[0]) != i)
            {
                continue;
            }
            for (int j = 0; j < ny; j++)
            {
                float y = (grid[1][j] + grid[1][j + 1]) * 0.5f;
                for (int k = 0; k < nz; k++)
                {
                    float z = (grid[2][k] + grid[2][k + 1]) * 0.5f;
                    if (InTriangle(y, z, p0.y, p0.z, p1.y, p1.z, p2.y, p2.z))
                    {
                        onPlane[i, j, k] = true;
                    }
                }
            }
        }
        var solid = new bool[nx, ny, nz];
        for (int j = 0; j < ny; j++)
        {
            for (int k = 0; k < nz; k++)
            {
                bool inside = false;
                for (int i = 0; i < nx; i++)
                {
                    inside ^= onPlane[i, j, k];
                    solid[i, j, k] = inside;
                }
            }
        }

        // Cut the object's box out.
        int[] c0 = new int[3], c1 = new int[3];
        for (int a = 0; a < 3; a++)
        {
            c0[a] = Snap(grid[a], cmin[a], eps[a]);
            c1[a] = Snap(grid[a], cmax[a], eps[a]);
        }
        for (int i = c0[0]; i < c1[0]; i++)
        {
            for (int j = c0[1]; j < c1[1]; j++)
            {
                for (int k = c0[2]; k < c1[2]; k++)
                {
                    solid[i, j, k] = false;
                }
            }
        }

        // Outer faces of the remaining cells, per face direction and layer, merged into rectangles.
        var vertices = new List<Vector3>();
        var normals = new List<Vector3>();
        var uvs = new List<Vector2>();
        var faceTris = new List<int>[6];
        int[] n = { nx, ny, nz };
        for (int f = 0; f < 6; f++)
        {
            faceTris[f] = new List<int>();
            int a = FaceAxis[f], u = a == 0 ? 2 : 0, v = a == 1 ? 2 : 1;
            for (int layer = 0; layer < n[a]; layer++)
            {
                var open = new bool[n[u], n[v]];
                int[] cell = new int[3];
                cell[a] = layer;
                for (cell[u] = 0; cell[u] < n[u]; cell[u]++)
                {
                    for (cell[v] = 0; cell[v] < n[v]; cell[v]++)
                    {
                        int next = layer + FaceSign[f];
                        bool covered = next >= 0 && next < n[a]
                            && solid[a == 0 ? next : cell[0], a == 1 ? next : cell[1], a == 2 ? next : cell[2]];
                        open[cell[u], cell[v]] = solid[cell[0], cell[1], cell[2]] && !covered;
                    }
                }
                for (int iu = 0; iu < n[u]; iu++)
                {
                    for (int iv = 0; iv < n[v]; iv++)
                    {
                        if (!open[iu, iv])
                        {
                            continue;
                        }
                        int iv1 = iv + 1;
                        while (iv1 < n[v] && open[iu, iv1])
                        {
                            iv1++;
                        }
                        int iu1 = iu + 1;
                        while (iu1 < n[u] && Row(open, iu1, iv, iv1))
                        {
                            iu1++;
                        }
                        for (int cu = iu; cu < iu1; cu++)
                        {
                            for (int cv = iv; cv < iv1; cv++)
                            {
                                open[cu, cv] = false;
                            }
                        }
                        float plane = grid[a][FaceSign[f] > 0 ? layer + 1 : layer];
                        AddQuad(f, plane, grid[u][iu], grid[u][iu1], grid[v][iv], grid[v][iv1], wmin, wmax, vertices, normals, uvs, faceTris[f]);
                    }
                }
            }
        }

        var mesh = new Mesh();
        mesh.name = wallMesh.name;
        mesh.vertices = vertices.ToArray();
        mesh.normals = normals.ToArray();
        mesh.uv = uvs.ToArray();
        mesh.subMeshCount = 6;
        for (int f = 0; f < 6; f++)
        {
            mesh.SetTriangles(faceTris[f].ToArray(), f);
        }
        mesh.RecalculateBounds();

        // The new wall: a copy with the wall's pose, parent, components and values, without children.
        GameObject result = UnityEngine.Object.Instantiate(wall, wall.transform.position, wall.transform.rotation, wall.transform.parent);
        MeshFilter resultFilter = WallFilter(result);
        Transform keep = resultFilter.transform;
        while (keep != result.transform && keep.parent != result.transform)
        {
            keep = keep.parent;
        }
        for (int i = result.transform.childCount - 1; i >= 0; i--)
        {
            Transform child = result.transform.GetChild(i);
            if (child != keep)
            {
                UnityEngine.Object.DestroyImmediate(child.gameObject);
            }
        }
        resultFilter.sharedMesh = mesh;
        foreach (MeshCollider meshCollider in resultFilter.GetComponents<MeshCollider>())
        {
            meshCollider.sharedMesh = mesh;
        }
        return result;
    }

    // The wall's own mesh, else the first one below it.
    private static MeshFilter WallFilter(GameObject wall)
    {
        if (wall == null)
        {
            return null;
        }
        MeshFilter filter = wall.GetComponent<MeshFilter>();
        return filter != null ? filter : wall.GetComponentInChildren<MeshFilter>(true);
    }

    // The object's box in the frame: its meshes' local boxes carried over (tight when the object is
    // turned like the wall), else its colliders' world bounds.
    private static bool ObjectBox(GameObject obj, Transform frame, float[] min, float[] max)
    {
        for (int a = 0; a < 3; a++)
        {
            min[a] = float.MaxValue;
            max[a] = float.MinValue;
        }
        bool any = false;
        foreach (MeshFilter meshFilter in obj.GetComponentsInChildren<MeshFilter>())
        {
            if (meshFilter.sharedMesh != null)
            {
                Bounds b = meshFilter.sharedMesh.bounds;
                for (int c = 0; c < 8; c++)
                {
                    Vector3 local = new Vector3((c & 1) == 0 ? b.min.x : b.max.x, (c & 2) == 0 ? b.min.y : b.max.y, (c & 4) == 0 ? b.min.z : b.max.z);
                    Grow(frame.InverseTransformPoint(meshFilter.transform.TransformPoint(local)), min, max);
                }
                any = true;
            }
        }
        if (!any)
        {
            foreach (Collider collider in obj.GetComponentsInChildren<Collider>())
            {
                Bounds b = collider.bounds;
                for (int c = 0; c < 8; c++)
                {
                    Grow(frame.InverseTransformPoint(new Vector3((c & 1) == 0 ? b.min.x : b.max.x, (c & 2) == 0 ? b.min.y : b.max.y, (c & 4) == 0 ? b.min.z : b.max.z)), min, max);
                }
                any = true;
            }
        }
        return any;
    }

    private static void Grow(Vector3 p, float[] min, float[] max)
    {
        for (int a = 0; a < 3; a++)
        {
            min[a] = Mathf.Min(min[a], Axis(p, a));
            max[a] = Mathf.Max(max[a], Axis(p, a));
        }
    }

    private static float Axis(Vector3 v, int a)
    {
        return a == 0 ? v.x : a == 1 ? v.y : v.z;
    }

    // Index of the grid value within eps of x, or -1.
    private static int Snap(float[] values, float x, float eps)
    {
        for (int i = 0; i < values.Length; i++)
        {
            if (Mathf.Abs(values[i] - x) <= eps)
            {
                return i;
            }
        }
        return -1;
    }

    // Point (px, py) inside or on the triangle (2D).
    private static bool InTriangle(float px, float py, float ax, float ay, float bx, float by, float cx, float cy)
    {
        float d1 = (px - bx) * (ay - by) - (ax - bx) * (py - by);
        float d2 = (px - cx) * (by - cy) - (bx - cx) * (py - cy);
        float d3 = (px - ax) * (cy - ay) - (cx - ax) * (py - ay);
        float area = Mathf.Abs((bx - ax) * (cy - ay) - (cx - ax) * (by - ay));
        if (area <= 0f)
        {
            return false;
        }
        float tol = area * 1e-5f;
        bool hasNeg = d1 < -tol || d2 < -tol || d3 < -tol;
        bool hasPos = d1 > tol || d2 > tol || d3 > tol;
        return !(hasNeg && hasPos);
    }

    private static bool Row(bool[,] open, int iu, int iv0, int iv1)
    {
        for (int iv = iv0; iv < iv1; iv++)
        {
            if (!open[iu, iv])
            {
                return false;
            }
        }
        return true;
    }

    // One quad on face f (plane coordinate, u/v ranges), wound clockwise seen from outside (Unity's
    // front faces), with uv from its position on the wall's face.
    private static void AddQuad(int f, float plane, float u0, float u1, float v0, float v1, float[] wmin, float[] wmax,
        List<Vector3> vertices, List<Vector3> normals, List<Vector2> uvs, List<int> tris)
    {
        int a = FaceAxis[f];
        int u = a == 0 ? 2 : 0;
        int v = a == 1 ? 2 : 1;
        float[] p = new float[3];
        p[a] = plane;
        Vector3 normal = new Vector3(a == 0 ? FaceSign[f] : 0, a == 1 ? FaceSign[f] : 0, a == 2 ? FaceSign[f] : 0);
        int start = vertices.Count;
        float[] us = { u0, u1, u1, u0 }, vs = { v0, v0, v1, v1 };
        for (int c = 0; c < 4; c++)
        {
            p[u] = us[c];
            p[v] = vs[c];
            vertices.Add(new Vector3(p[0], p[1], p[2]));
            normals.Add(normal);
            uvs.Add(new Vector2((p[u] - wmin[u]) / (wmax[u] - wmin[u]), (p[v] - wmin[v]) / (wmax[v] - wmin[v])));
        }
        Vector3 cross = Vector3.Cross(vertices[start + 1] - vertices[start], vertices[start + 2] - vertices[start]);
        if (Vector3.Dot(cross, normal) > 0f)
        {
            tris.AddRange(new[] { start, start + 1, start + 2, start, start + 2, start + 3 });
        }
        else
        {
            tris.AddRange(new[] { start, start + 2, start + 1, start, start + 3, start + 2 });
        }
    }
}
