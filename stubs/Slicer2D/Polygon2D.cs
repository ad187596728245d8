// Stand-in for Slicer2D's Polygon2D and Polygon2DList (Sliceroids/Slicer2D asset): polygons built from 2D colliders.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Polygon2D
{
    public enum PolygonType
    {
        Rectangle,
        Circle
    }

    /// <summary>Vertex count of circles (CircleCollider2D and Create(Circle)).</summary>
    public static int defaultCircleVerticesCount = 25;

    public List<Vector2D> pointsList = new List<Vector2D>();
    public List<Polygon2D> holesList = new List<Polygon2D>();

    static Polygon2D()
    {
        // Each Engine.Resetting puts the circle vertex count back to 25. Unity raises no such
        // event, so in the real asset a changed value stays until the script domain reloads.
        UnityEngine.Engine.Resetting += () => defaultCircleVerticesCount = 25;
    }

    public Polygon2D()
    {
    }

    public Polygon2D(List<Vector2D> points)
    {
        pointsList = points;
    }

    public void AddPoint(Vector2D point)
    {
        pointsList.Add(point);
    }

    public void AddHole(Polygon2D hole)
    {
        holesList.Add(hole);
    }

    /// <summary>A shape centred on the origin: a square of side size, or a circle of radius size.</summary>
    public static Polygon2D Create(PolygonType type, float size = 1f)
    {
        Polygon2D polygon = new Polygon2D();
        if (type == PolygonType.Rectangle)
        {
            double h = size / 2.0;
            polygon.AddPoint(new Vector2D(-h, -h));
            polygon.AddPoint(new Vector2D(h, -h));
            polygon.AddPoint(new Vector2D(h, h));
            polygon.AddPoint(new Vector2D(-h, h));
            return polygon;
        }
        AddCircle(polygon, 0, 0, size);
        return polygon;
    }

    /// <summary>The collider's shape in the local space of its transform; null for other collider kinds.</summary>
    public static Polygon2D CreateFromCollider(Collider2D collider)
    {
        Polygon2D polygon = new Polygon2D();
        if (collider is BoxCollider2D box)
        {
            double hx = box.size.x / 2.0;
            double hy = box.size.y / 2.0;
            double ox = box.offset.x;
            double oy = box.offset.y;
            polygon.AddPoint(new Vector2D(ox - hx, oy - hy));
            polygon.AddPoint(new Vector2D(ox + hx, oy - hy));
            polygon.AddPoint(new Vector2D(ox + hx, oy + hy));
            polygon.AddPoint(new Vector2D(ox - hx, oy + hy));
            return polygon;
        }
        if (collider is CircleCollider2D circle)
        {
            AddCircle(polygon, circle.offset.x, circle.offset.y, circle.radius);
            return polygon;
        }
        if (collider is PolygonCollider2D poly)
        {
            Vector2 offset = poly.offset;
            for (int i = 0; i < poly.pathCount; i++)
            {
                Polygon2D path = i == 0 ? polygon : new Polygon2D();
                foreach (Vector2 p in poly.GetPath(i))
                {
                    path.AddPoint(new Vector2D(p.x + offset.x, p.y + offset.y));
                }
                if (i > 0)
                {
                    polygon.AddHole(path);
                }
            }
            return polygon;
        }
        return null;
    }

    public Polygon2D ToWorldSpace(Transform transform)
    {
        return Map(p => new Vector2D(transform.TransformPoint(new Vector3((float)p.x, (float)p.y, 0))));
    }

    public Polygon2D ToLocalSpace(Transform transform)
    {
        return Map(p => new Vector2D(transform.InverseTransformPoint(new Vector3((float)p.x, (float)p.y, 0))));
    }

    /// <summary>Area of the outline less the holes.</summary>
    public double GetArea()
    {
        double area = Math.Abs(Math2D.SignedArea(pointsList));
        foreach (Polygon2D hole in holesList)
        {
            area -= Math.Abs(Math2D.SignedArea(hole.pointsList));
        }
        return area;
    }

    public bool PointInPoly(Vector2D point)
    {
        if (!Math2D.PointInPoly(point, pointsList))
        {
            return false;
        }
        foreach (Polygon2D hole in holesList)
        {
            if (Math2D.PointInPoly(point, hole.pointsList))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>True when the other polygon's outline lies wholly inside this one.</summary>
    public bool PolyInPoly(Polygon2D other)
    {
        if (other.pointsList.Count == 0)
        {
            return false;
        }
        foreach (Vector2D p in other.pointsList)
        {
            if (!PointInPoly(p))
            {
                return false;
            }
        }
        return !Math2D.SliceIntersectPoly(Math2D.Closed(other.pointsList), this);
    }

    private Polygon2D Map(Func<Vector2D, Vector2D> map)
    {
        Polygon2D result = new Polygon2D();
        foreach (Vector2D p in pointsList)
        {
            result.AddPoint(map(p));
        }
        foreach (Polygon2D hole in holesList)
        {
            result.AddHole(hole.Map(map));
        }
        return result;
    }

    private static void AddCircle(Polygon2D polygon, double cx, double cy, double radius)
    {
        int count = Math.Max(3, defaultCircleVerticesCount);
        for (int i = 0; i < count; i++)
        {
            double angle = 2 * Math.PI * i / count;
            polygon.AddPoint(new Vector2D(cx + Math.Cos(angle) * radius, cy + Math.Sin(angle) * radius));
        }
    }
}

public static class Polygon2DList
{
    /// <summary>Local-space polygons of the object's box, circle and polygon colliders.</summary>
    public static List<Polygon2D> CreateFromGameObject(GameObject gameObject)
    {
        List<Polygon2D> result = new List<Polygon2D>();
        foreach (Collider2D collider in gameObject.GetComponents<Collider2D>())
        {
            Polygon2D polygon = Polygon2D.CreateFromCollider(collider);
            if (polygon != null && polygon.pointsList.Count >= 3)
            {
                result.Add(polygon);
            }
        }
        return result;
    }
}
