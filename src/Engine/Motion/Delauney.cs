/*
 * Triangulates 2D points by inserting them one at a time into a large enclosing triangle,
 * replacing every triangle whose circumcircle holds the new point, and finally dropping triangles
 * that touch the enclosing corners. Triangles hold indices into the input list; z values are
 * ignored.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Delauney
{
    public class Triangle
    {
        public int p1;
        public int p2;
        public int p3;

        public Triangle(int a, int b, int c)
        {
            p1 = a;
            p2 = b;
            p3 = c;
        }

        public bool HasEdge(int a, int b)
        {
            return (a == p1 || a == p2 || a == p3) && (b == p1 || b == p2 || b == p3);
        }
    }

    // Bowyer-Watson over x,y; the three last points of the working list form the enclosing triangle.
    public static List<Triangle> Triangulate(List<Vector3> vertices)
    {
        int n = vertices.Count;
        List<Vector2> points = vertices.ConvertAll(v => (Vector2)v);
        float size = 1f;
        foreach (Vector2 p in points)
        {
            // Size is the largest x or y distance from the first point, at least 1; points 5 units
            // away give 100 after the factor of 20. At least one vertex is needed, as the first
            // point anchors the enclosing triangle.
            size = Mathf.Max(size, Mathf.Max(Mathf.Abs(p.x - points[0].x), Mathf.Abs(p.y - points[0].y)));
        }
        size *= 20f;
        Vector2 mid = points[0];
        points.Add(mid + new Vector2(-size, -size));
        points.Add(mid + new Vector2(size, -size));
        points.Add(mid + new Vector2(0f, size));

        List<Triangle> triangles = new List<Triangle> { new Triangle(n, n + 1, n + 2) };
        for (int i = 0; i < n; i++)
        {
            List<Triangle> bad = triangles.FindAll(t => InCircumcircle(points, t, points[i]));
            List<int[]> edges = new List<int[]>();
            foreach (Triangle t in bad)
            {
                foreach (int[] e in new[] { new[] { t.p1, t.p2 }, new[] { t.p2, t.p3 }, new[] { t.p3, t.p1 } })
                {
                    // An edge shared with another bad triangle lies inside the cavity; only edges
                    // found once form its boundary.
                    if (bad.FindAll(o => o.HasEdge(e[0], e[1])).Count == 1)
                    {
                        edges.Add(e);
                    }
                }
            }
            triangles.RemoveAll(bad.Contains);
            foreach (int[] e in edges)
            {
                // Each boundary edge joined to the new point refills the cavity.
                triangles.Add(new Triangle(e[0], e[1], i));
            }
        }
        triangles.RemoveAll(t => t.p1 >= n || t.p2 >= n || t.p3 >= n);
        return triangles;
    }

    static bool InCircumcircle(List<Vector2> points, Triangle t, Vector2 p)
    {
        Vector2 a = points[t.p1] - p;
        Vector2 b = points[t.p2] - p;
        Vector2 c = points[t.p3] - p;
        float det = (a.x * a.x + a.y * a.y) * (b.x * c.y - c.x * b.y)
            - (b.x * b.x + b.y * b.y) * (a.x * c.y - c.x * a.y)
            + (c.x * c.x + c.y * c.y) * (a.x * b.y - b.x * a.y);
        Vector2 ab = points[t.p2] - points[t.p1];
        Vector2 ac = points[t.p3] - points[t.p1];
        // The determinant sign means inside only for counter-clockwise vertices, so it is compared
        // with the triangle's orientation to work for either winding.
        return (ab.x * ac.y - ab.y * ac.x > 0f) == (det > 0f);
    }
}
