/*
 * Ear clipping: Triangulate orders the remaining indices counter-clockwise by signed area, then
 * repeatedly cuts off corners that isEar accepts. It returns index triples into the original point
 * array.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ear clipping of a simple polygon of either winding. The indices refer to the given points.
/// </summary>
public class Triangulator
{
    Vector2[] points;

    public Triangulator(Vector2[] points)
    {
        this.points = points;
    }

    public int[] Triangulate()
    {
        List<int> indices = new List<int>();
        List<int> left = new List<int>();
        float area = 0;
        for (int i = 0; i < points.Length; i++)
        {
            left.Add(i);
            // A shoelace sum of twice the signed area; the square (0,0), (1,0), (1,1), (0,1) gives
            // 2, so its order is kept.
            area += cross(points[i], points[(i + 1) % points.Length]);
        }
        // Walked counter-clockwise, every ear is a left turn.
        if (area < 0)
        {
            left.Reverse();
        }

        // A full round without an ear means the rest is degenerate.
        int k = 0;
        int miss = 0;
        // Stops at two indices or after a full round with no ear, so n points give at most n - 2
        // triangles.
        while (left.Count > 2 && miss < left.Count)
        {
            int n = left.Count;
            k %= n;
            int a = left[(k + n - 1) % n];
            int b = left[k];
            int c = left[(k + 1) % n];
            if (isEar(a, b, c, left))
            {
                indices.Add(a);
                indices.Add(b);
                indices.Add(c);
                left.RemoveAt(k);
                miss = 0;
            }
            else
            {
                k++;
                miss++;
            }
        }
        return indices.ToArray();
    }

    bool isEar(int a, int b, int c, List<int> left)
    {
        Vector2 pa = points[a], pb = points[b], pc = points[c];
        // A right turn or a collinear corner is rejected.
        if (cross(pb - pa, pc - pb) <= 0)
        {
            return false;
        }
        foreach (int i in left)
        {
            if (i == a || i == b || i == c)
            {
                continue;
            }
            Vector2 p = points[i];
            // A remaining point inside the triangle, or on its edge, blocks the ear.
            if (cross(pb - pa, p - pa) >= 0 && cross(pc - pb, p - pb) >= 0 && cross(pa - pc, p - pc) >= 0)
            {
                return false;
            }
        }
        return true;
    }

    static float cross(Vector2 u, Vector2 v)
    {
        return u.x * v.y - u.y * v.x;
    }
}
