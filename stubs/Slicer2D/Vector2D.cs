// Stand-in for Slicer2D's Vector2D (Sliceroids/Slicer2D asset): a mutable 2D point in doubles.
using System;
using UnityEngine;

public class Vector2D
{
    public double x;
    public double y;

    public Vector2D(double x, double y)
    {
        this.x = x;
        this.y = y;
    }

    public Vector2D(Vector2D v)
    {
        x = v.x;
        y = v.y;
    }

    public Vector2D(Vector2 v)
    {
        x = v.x;
        y = v.y;
    }

    public Vector2D(Vector3 v)
    {
        x = v.x;
        y = v.y;
    }

    public Vector2 ToVector2()
    {
        return new Vector2((float)x, (float)y);
    }

    /// <summary>Moves this point by distance along the angle (radians).</summary>
    public void Push(double angle, double distance)
    {
        x += Math.Cos(angle) * distance;
        y += Math.Sin(angle) * distance;
    }

    /// <summary>Angle (radians) of the direction from b to a.</summary>
    public static double Atan2(Vector2D a, Vector2D b)
    {
        return Math.Atan2(a.y - b.y, a.x - b.x);
    }

    public static double Distance(Vector2D a, Vector2D b)
    {
        double dx = a.x - b.x;
        double dy = a.y - b.y;
        return Math.Sqrt(dx * dx + dy * dy);
    }

    public static Vector2D operator +(Vector2D a, Vector2D b)
    {
        return new Vector2D(a.x + b.x, a.y + b.y);
    }

    public override string ToString()
    {
        return "(" + x + ", " + y + ")";
    }
}
