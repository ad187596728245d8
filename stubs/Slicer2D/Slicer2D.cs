// Stand-in for Slicer2D's Slicer2D component (Sliceroids/Slicer2D asset): makes an object sliceable; cuts are done with Clipper2.
using System.Collections.Generic;
using UnityEngine;

public enum Slicing2DLayer
{
    Layer1,
    Layer2,
    Layer3,
    Layer4,
    Layer5,
    Layer6,
    Layer7,
    Layer8
}

public delegate void Slice2DResultEvent(Slice2D slice);

public class Slicer2D : MonoBehaviour
{
    private static readonly List<Slicer2D> enabledSlicers = new List<Slicer2D>();

    /// <summary>Slicer2DController cuts only objects on its layer (Layer1); PolygonSlice2 ignores layers.</summary>
    public Slicing2DLayer slicingLayer = Slicing2DLayer.Layer1;

    public bool anchors = false;
    public Collider2D[] anchorsList = new Collider2D[0];

    /// <summary>With slicingLimit on, a piece that has been through maxSlices line cuts is not cut again.</summary>
    public bool slicingLimit = false;
    public int maxSlices = 10;
    public int sliceCounter = 0;

    private List<Slice2DResultEvent> resultEvents = new List<Slice2DResultEvent>();
    private bool sliced;

    static Slicer2D()
    {
        UnityEngine.Engine.Resetting += () => enabledSlicers.Clear();
    }

    /// <summary>Every enabled Slicer2D in the scene that has not been cut yet (a copy of the list).</summary>
    public static List<Slicer2D> GetList()
    {
        return new List<Slicer2D>(enabledSlicers);
    }

    private void OnEnable()
    {
        if (!sliced && !enabledSlicers.Contains(this))
        {
            enabledSlicers.Add(this);
        }
    }

    private void OnDisable()
    {
        enabledSlicers.Remove(this);
    }

    private void OnDestroy()
    {
        enabledSlicers.Remove(this);
    }

    /// <summary>The handler runs after this object is cut, with the pieces' objects in slice.gameObjects.</summary>
    public void AddResultEvent(Slice2DResultEvent e)
    {
        resultEvents.Add(e);
    }

    /// <summary>The object's collider shape in local space (empty when it has no box, circle or polygon collider).</summary>
    public Polygon2D GetPolygon()
    {
        Collider2D collider = ShapeCollider(gameObject);
        return collider == null ? new Polygon2D() : Polygon2D.CreateFromCollider(collider);
    }

    /// <summary>Cuts the object along the world-space line; it is cut only when the line divides it into pieces.</summary>
    public Slice2D ComplexSlice(List<Vector2D> slice)
    {
        Slice2D result = new Slice2D();
        result.slice = new List<Vector2D>(slice);
        if (sliced || slice.Count < 2 || (slicingLimit && sliceCounter >= maxSlices))
        {
            return result;
        }
        Polygon2D polygon = GetPolygon().ToWorldSpace(transform);
        if (polygon.pointsList.Count < 3 || !Math2D.SliceIntersectPoly(slice, polygon))
        {
            return result;
        }
        List<Polygon2D> pieces = Slicer2DClipper.CutByLine(polygon, slice);
        if (pieces.Count < 2)
        {
            return result;
        }
        return PerformResult(pieces, result);
    }

    /// <summary>
    /// Cuts the object's outline with a world-space polygon without applying it: slice.polygons holds the parts
    /// outside the polygon and then the parts inside it, or nothing when the polygon does not overlap the object.
    /// </summary>
    public Slice2D PolygonSlice2(Polygon2D slicePolygon)
    {
        Slice2D result = new Slice2D();
        result.slice = new List<Vector2D>(slicePolygon.pointsList);
        if (sliced)
        {
            return result;
        }
        Polygon2D polygon = GetPolygon().ToWorldSpace(transform);
        if (polygon.pointsList.Count < 3)
        {
            return result;
        }
        List<Polygon2D> inside = Slicer2DClipper.Intersect(polygon, slicePolygon);
        if (inside.Count == 0)
        {
            return result;
        }
        result.polygons.AddRange(Slicer2DClipper.Difference(polygon, slicePolygon));
        result.polygons.AddRange(inside);
        return result;
    }

    /// <summary>
    /// Replaces this object by one copy per world-space polygon (its collider becomes a PolygonCollider2D of the piece),
    /// destroys this object and raises the result events.
    /// </summary>
    public Slice2D PerformResult(List<Polygon2D> polygons, Slice2D slice)
    {
        if (sliced)
        {
            return slice;
        }
        sliced = true;
        enabledSlicers.Remove(this);
        slice.polygons = polygons;
        Collider2D[] colliders = gameObject.GetComponents<Collider2D>();
        int shapeIndex = System.Array.IndexOf(colliders, ShapeCollider(gameObject));
        foreach (Polygon2D polygon in polygons)
        {
            slice.gameObjects.Add(CreatePiece(polygon, shapeIndex));
        }
        Destroy(gameObject);
        foreach (Slice2DResultEvent e in resultEvents.ToArray())
        {
            e(slice);
        }
        return slice;
    }

    private GameObject CreatePiece(Polygon2D worldPolygon, int shapeIndex)
    {
        GameObject piece = Instantiate(gameObject, transform.parent);
        piece.name = gameObject.name;
        Slicer2D pieceSlicer = piece.GetComponent<Slicer2D>();
        pieceSlicer.sliceCounter = sliceCounter + 1;

        Collider2D[] colliders = piece.GetComponents<Collider2D>();
        Collider2D old = shapeIndex >= 0 && shapeIndex < colliders.Length ? colliders[shapeIndex] : null;
        PolygonCollider2D collider = old as PolygonCollider2D;
        if (collider == null)
        {
            collider = piece.AddComponent<PolygonCollider2D>();
            if (old != null)
            {
                collider.isTrigger = old.isTrigger;
                DestroyImmediate(old);
            }
        }
        collider.offset = Vector2.zero;

        Polygon2D local = worldPolygon.ToLocalSpace(piece.transform);
        collider.pathCount = 1 + local.holesList.Count;
        collider.SetPath(0, ToArray(local.pointsList));
        for (int i = 0; i < local.holesList.Count; i++)
        {
            collider.SetPath(i + 1, ToArray(local.holesList[i].pointsList));
        }
        return piece;
    }

    private static Collider2D ShapeCollider(GameObject gameObject)
    {
        foreach (Collider2D collider in gameObject.GetComponents<Collider2D>())
        {
            if (collider is BoxCollider2D || collider is CircleCollider2D || collider is PolygonCollider2D)
            {
                return collider;
            }
        }
        return null;
    }

    private static Vector2[] ToArray(List<Vector2D> points)
    {
        Vector2[] array = new Vector2[points.Count];
        for (int i = 0; i < points.Count; i++)
        {
            array[i] = points[i].ToVector2();
        }
        return array;
    }
}
