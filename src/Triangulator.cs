/*
 * Ear-clipping triangulation of a simple polygon. Triangulate puts the vertices in
 * counter-clockwise order using the sign of the shoelace area, then repeatedly cuts off a convex
 * corner that contains no other remaining vertex, and returns the triangles as index triples into
 * the input points. If a normals array is passed, each clipped triangle also adds contributions to
 * its three vertices' entries.
 */
using System.Collections.Generic;
using UnityEngine;

internal class Triangulator
{
    private List<Vector2> mPoints = new List<Vector2>();
    public Triangulator(Vector2[] points)
    {
        mPoints = new List<Vector2>(points);
    }

    public int[] Triangulate(Vector2[] normals)
    {
        List<int> indices = new List<int>();

        int n = mPoints.Count;

        // Fewer than three points give no triangles.
        if (n < 3)
            return indices.ToArray();
        int[] V = new int[n];



        // A positive signed area means counter-clockwise order, which is kept; otherwise the index
        // order is reversed, so Snip's convexity test always sees counter-clockwise corners.
        if (Area() > 0)
        {
            for (int v = 0; v < n; v++)
                V[v] = v;
        }
        else
        {
            for (int v = 0; v < n; v++)
                V[v] = n - 1 - v;
        }


        int nv = n;


        // If 2 * nv corner attempts pass without a clip, the polygon is treated as degenerate and
        // the triangles found so far are returned.
        int count = 2 * nv;   /* error detection */

        int i = 0;
        int prev_i = n - 1;
        while (nv > 2)
        {
            if ((count--) <= 0)
                return indices.ToArray();
            
            
            // u, prev_i and w are three consecutive positions in V, wrapping to 0 past the end.
            int u = prev_i;
            if (nv <= u)
                u = 0;     
            prev_i = u + 1;
            if (nv <= prev_i)
                prev_i = 0;     
            int w = prev_i + 1;
            if (nv <= w)
                w = 0;     

            if (Snip(u, prev_i, w, nv, V))
            {
                int a, b, c, s, t;


                a = V[u];
                b = V[prev_i];
                c = V[w];


                indices.Add(a);
                indices.Add(b);
                indices.Add(c);

                if (normals != null)
                {
                    // normals needs an entry for every point index; otherwise the offending
                    // indices are logged.
                    if (a >= normals.Length || b >= normals.Length || c >= normals.Length)
                    {
                        Debug.LogError(a + ", " + b + "," + c + ": " + normals.Length);
                    }
                    normals[a] += GameMath.GetNormal(mPoints[a], mPoints[b], mPoints[c]).normalized +
                                  GameMath.GetNormal(mPoints[a], mPoints[c], mPoints[b]).normalized;
                    normals[b] += GameMath.GetNormal(mPoints[b], mPoints[a], mPoints[c]).normalized +
                                  GameMath.GetNormal(mPoints[b], mPoints[c], mPoints[a]).normalized;
                    normals[c] += GameMath.GetNormal(mPoints[c], mPoints[a], mPoints[b]).normalized +
                                  GameMath.GetNormal(mPoints[c], mPoints[b], mPoints[a]).normalized;
                }

                i++;

                // Removes the middle corner by shifting later entries down. For example, V
                // [0,1,2,3] with position 1 clipped leaves [0,2,3].
                for (s = prev_i, t = prev_i + 1; t < nv; s++, t++)
                    V[s] = V[t];
                nv--;


                // Each clip resets the guard for the smaller polygon.
                count = 2 * nv;
            }
        }

        // Reversing the flat list flips every triangle's winding as well as the order of the
        // triangles.
        indices.Reverse();

        return indices.ToArray();
    }


    private float Area()
    {
        int n = mPoints.Count;
        float A = 0.0f;
        // Shoelace sum over each edge p to q, with p starting at the last point. For the square
        // (0,0),(1,0),(1,1),(0,1) the sum is 2, giving area 1.
        for (int p = n - 1, q = 0; q < n; p = q++)
        {
            var pVal = mPoints[p];
            var qVal = mPoints[q];
            A += pVal.x * qVal.y - qVal.x * pVal.y;
        }
        return (A * 0.5f);
    }

    private bool Snip(int u, int v, int w, int n, int[] V)
    {
        int p;

        var a = mPoints[V[u]];
        var b = mPoints[V[v]];
        var c = mPoints[V[w]];


        // Rejects reflex and collinear corners: the cross product of ab and ac must exceed
        // Mathf.Epsilon.
        if (Mathf.Epsilon > (((b.x - a.x) * (c.y - a.y)) - ((b.y - a.y) * (c.x - a.x))))
            return false;

        for (p = 0; p < n; p++)
        {
            // Every other remaining vertex is tested, and one inside or on the triangle blocks the
            // clip.
            if ((p == u) || (p == v) || (p == w))
                continue;
            var point = mPoints[V[p]];
            if (InsideTriangle(a, b, c, point))
                return false;
        }
        return true;
    }

    private bool InsideTriangle(Vector2 A, Vector2 B, Vector2 C, Vector2 P)
    {
        float ax, ay, bx, by, cx, cy, apx, apy, bpx, bpy, cpx, cpy;
        float cCROSSap, bCROSScp, aCROSSbp;


        ax = C.x - B.x; ay = C.y - B.y;
        bx = A.x - C.x; by = A.y - C.y;
        cx = B.x - A.x; cy = B.y - A.y;
        apx = P.x - A.x; apy = P.y - A.y;
        bpx = P.x - B.x; bpy = P.y - B.y;
        cpx = P.x - C.x; cpy = P.y - C.y;


        aCROSSbp = ax * bpy - ay * bpx;
        cCROSSap = cx * apy - cy * apx;
        bCROSScp = bx * cpy - by * cpx;

        // All three edge cross products being non-negative means P is inside or on the edge of a
        // counter-clockwise triangle.
        return ((aCROSSbp >= 0.0f) && (bCROSScp >= 0.0f) && (cCROSSap >= 0.0f));
    }
}
