// Stand-in for Slicer2D's Slice2D (Sliceroids/Slicer2D asset): the outcome of one slice.
using System.Collections.Generic;
using UnityEngine;

public class Slice2D
{
    /// <summary>The new objects made for the pieces (the sliced original is destroyed).</summary>
    public List<GameObject> gameObjects = new List<GameObject>();

    /// <summary>The pieces' polygons in world space.</summary>
    public List<Polygon2D> polygons = new List<Polygon2D>();

    /// <summary>The world points of the line (or cutting polygon) that made the slice.</summary>
    public List<Vector2D> slice = new List<Vector2D>();
}
