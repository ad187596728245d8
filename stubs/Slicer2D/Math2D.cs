// Stand-in for Slicer2D's Math2D (Sliceroids/Slicer2D asset): segment, line and polygon tests.
using System.Collections.Generic;

public static class Math2D
{
    /// <summary>True when segment a1-a2 touches or crosses segment b1-b2.</summary>
    public static bool LineIntersectLine(Vector2D a1, Vector2D a2, Vector2D b1, Vector2D b2)
    {
        double d1 = Cross(b1, b2, a1);
        double d2 = Cross(b1, b2, a2);
        double d3 = Cross(a1, a2, b1);
        double d4 = Cross(a1, a2, b2);
        if (((d1 > 0 && d2 < 0) || (d1 < 0 && d2 > 0)) && ((d3 > 0 && d4 < 0) || (d3 < 0 && d4 > 0)))
        {
            return true;
        }
        return (d1 == 0 && OnSegment(b1, b2, a1)) || (d2 == 0 && OnSegment(b1, b2, a2))
            || (d3 == 0 && OnSegment(a1, a2, b1)) || (d4 == 0 && OnSegment(a1, a2, b2));
    }

    /// <summary>True when any segment of polyline a meets any segment of polyline b.</summary>
    public static bool SliceIntersectSlice(List<Vector2D> a, List<Vector2D> b)
    {
        if (a == null || b == null)
        {
            return false;
        }
        for (int i = 0; i + 1 < a.Count; i++)
        {
            for (int j = 0; j + 1 < b.Count; j++)
            {
                if (LineIntersectLine(a[i], a[i + 1], b[j], b[j + 1]))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>True when the polyline crosses an edge of the polygon (its outline or a hole).</summary>
    public static bool SliceIntersectPoly(List<Vector2D> slice, Polygon2D poly)
    {
        if (SliceIntersectSlice(slice, Closed(poly.pointsList)))
        {
            return true;
        }
        foreach (Polygon2D hole in poly.holesList)
        {
            if (SliceIntersectSlice(slice, Closed(hole.pointsList)))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>Even-odd point-in-polygon test against the outline.</summary>
    public static bool PointInPoly(Vector2D p, List<Vector2D> points)
    {
        bool inside = false;
        for (int i = 0, j = points.Count - 1; i < points.Count; j = i++)
        {
            Vector2D a = points[i];
            Vector2D b = points[j];
            if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x)
            {
                inside = !inside;
            }
        }
        return inside;
    }

    /// <summary>Signed area (positive when counter-clockwise).</summary>
    public static double SignedArea(List<Vector2D> points)
    {
        double sum = 0;
        for (int i = 0, j = points.Count - 1; i < points.Count; j = i++)
        {
            sum += (points[j].x * points[i].y) - (points[i].x * points[j].y);
        }
        return sum / 2;
    }

    internal static List<Vector2D> Closed(List<Vector2D> points)
    {
        List<Vector2D> closed = new List<Vector2D>(points);
        if (points.Count > 0)
        {
            closed.Add(points[0]);
        }
        return closed;
    }

    private static double Cross(Vector2D o, Vector2D a, Vector2D b)
    {
        return (a.x - o.x) * (b.y - o.y) - (a.y - o.y) * (b.x - o.x);
    }

    private static bool OnSegment(Vector2D a, Vector2D b, Vector2D p)
    {
        return p.x >= System.Math.Min(a.x, b.x) && p.x <= System.Math.Max(a.x, b.x)
            && p.y >= System.Math.Min(a.y, b.y) && p.y <= System.Math.Max(a.y, b.y);
    }
}
