// Stand-in helper for the Slicer2D asset's polygon cutting: hands the boolean operations to Clipper2.
using System;
using System.Collections.Generic;
using Clipper2Lib;

internal static class Slicer2DClipper
{
    private const int Precision = 5;

    /// <summary>Half the width of the strip a cut line removes.</summary>
    private const double CutHalfWidth = 0.005;

    /// <summary>Pieces smaller than this (square units) are dropped as rounding slivers.</summary>
    private const double MinArea = 1e-6;

    /// <summary>The polygon with a thin strip along the line taken out of it.</summary>
    public static List<Polygon2D> CutByLine(Polygon2D polygon, List<Vector2D> line)
    {
        PathsD stroke = new PathsD { ToPath(line) };
        PathsD strip = Clipper.InflatePaths(stroke, CutHalfWidth, JoinType.Round, EndType.Butt, 2.0, Precision);
        return Run(ClipType.Difference, ToPaths(polygon), strip);
    }

    public static List<Polygon2D> Difference(Polygon2D subject, Polygon2D clip)
    {
        return Run(ClipType.Difference, ToPaths(subject), ToPaths(clip));
    }

    public static List<Polygon2D> Intersect(Polygon2D subject, Polygon2D clip)
    {
        return Run(ClipType.Intersection, ToPaths(subject), ToPaths(clip));
    }

    private static List<Polygon2D> Run(ClipType type, PathsD subject, PathsD clip)
    {
        PolyTreeD tree = new PolyTreeD();
        Clipper.BooleanOp(type, subject, clip, tree, FillRule.EvenOdd, Precision);
        List<Polygon2D> result = new List<Polygon2D>();
        Collect(tree, result);
        return result;
    }

    /// <summary>Outer paths become polygons, their child paths become holes, islands in holes recurse.</summary>
    private static void Collect(PolyPathBase node, List<Polygon2D> result)
    {
        foreach (PolyPathD outer in node)
        {
            Polygon2D polygon = FromPath(outer.Polygon);
            foreach (PolyPathD hole in outer)
            {
                polygon.AddHole(FromPath(hole.Polygon));
                Collect(hole, result);
            }
            if (polygon.GetArea() > MinArea)
            {
                result.Add(polygon);
            }
        }
    }

    private static PathsD ToPaths(Polygon2D polygon)
    {
        PathsD paths = new PathsD { ToPath(polygon.pointsList) };
        foreach (Polygon2D hole in polygon.holesList)
        {
            paths.Add(ToPath(hole.pointsList));
        }
        return paths;
    }

    private static PathD ToPath(List<Vector2D> points)
    {
        PathD path = new PathD(points.Count);
        foreach (Vector2D p in points)
        {
            path.Add(new PointD(p.x, p.y));
        }
        return path;
    }

    private static Polygon2D FromPath(PathD path)
    {
        Polygon2D polygon = new Polygon2D();
        foreach (PointD p in path)
        {
            polygon.AddPoint(new Vector2D(p.x, p.y));
        }
        return polygon;
    }
}
