// Stand-in for Slicer2D's Slicer2DController (Sliceroids/Slicer2D asset): records the mouse line and slices what it crosses.
// It reads the mouse in LateUpdate, after CuttingGame.Update has enabled it on the press and checked the cut limit on the release.
using System.Collections.Generic;
using UnityEngine;

public delegate void Slice2DEndEvent(List<Vector2D> points, bool result);

public class Slicer2DController : MonoBehaviour
{
    public static Slicer2DController instance;

    /// <summary>While set, released lines are reported but cut nothing.</summary>
    public static bool DrawLineButNoSlice = false;

    /// <summary>Ink: the total line length that may be drawn until ResetDrawingLength; 0 or less is unlimited.</summary>
    public float DrawLengthLimit = -1f;

    /// <summary>A new line point is recorded once the mouse has moved this far (world units).</summary>
    public float minVertexDistance = 0.05f;

    /// <summary>Drawn lines cut only the Slicer2D objects on this layer.</summary>
    public Slicing2DLayer sliceLayer = Slicing2DLayer.Layer1;

    private readonly List<Vector2D> points = new List<Vector2D>();
    private bool drawing;
    private float drawnLength;
    private readonly List<Slice2DResultEvent> resultEvents = new List<Slice2DResultEvent>();
    private readonly List<Slice2DEndEvent> sliceEndEvents = new List<Slice2DEndEvent>();

    static Slicer2DController()
    {
        UnityEngine.Engine.Resetting += () =>
        {
            instance = null;
            DrawLineButNoSlice = false;
        };
    }

    /// <summary>Used ink as a share of DrawLengthLimit (0 when unlimited).</summary>
    public float GetDrawingLimitPercent
    {
        get { return DrawLengthLimit > 0 ? drawnLength / DrawLengthLimit : 0f; }
    }

    public void ResetDrawingLength()
    {
        drawnLength = 0;
    }

    /// <summary>The handler runs for every object a line (drawn or ComplexSlice) cuts.</summary>
    public void AddResultEvent(Slice2DResultEvent e)
    {
        resultEvents.Add(e);
    }

    /// <summary>The handler runs when a drawn line is released: its world points and whether it cut anything.</summary>
    public void AddSliceEndEvent(Slice2DEndEvent e)
    {
        sliceEndEvents.Add(e);
    }

    /// <summary>Cuts along the given world points at once, as if drawn (hints); ink and DrawLineButNoSlice do not apply.</summary>
    public List<Slice2D> ComplexSlice(List<Vector2> slice)
    {
        List<Vector2D> line = new List<Vector2D>();
        foreach (Vector2 p in slice)
        {
            line.Add(new Vector2D(p));
        }
        return SliceAll(line);
    }

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    private void OnDisable()
    {
        drawing = false;
        points.Clear();
    }

    private void LateUpdate()
    {
        Camera camera = Camera.main;
        if (camera == null)
        {
            return;
        }
        Vector2D position = new Vector2D(camera.ScreenToWorldPoint(Input.mousePosition));
        if (Input.GetMouseButtonDown(0))
        {
            drawing = true;
            points.Clear();
            points.Add(position);
        }
        else if (drawing && Input.GetMouseButton(0))
        {
            AddPoint(position, minVertexDistance);
        }
        if (drawing && Input.GetMouseButtonUp(0))
        {
            AddPoint(position, 0);
            drawing = false;
            FinishLine();
        }
    }

    private void AddPoint(Vector2D position, double minDistance)
    {
        Vector2D last = points[points.Count - 1];
        double distance = Vector2D.Distance(last, position);
        if (distance <= minDistance || distance == 0)
        {
            return;
        }
        if (DrawLengthLimit > 0)
        {
            double left = DrawLengthLimit - drawnLength;
            if (left <= 0)
            {
                return;
            }
            if (distance >= left)
            {
                double t = left / distance;
                points.Add(new Vector2D(last.x + (position.x - last.x) * t, last.y + (position.y - last.y) * t));
                drawnLength = DrawLengthLimit;
                return;
            }
        }
        drawnLength += (float)distance;
        points.Add(position);
    }

    private void FinishLine()
    {
        if (points.Count < 2)
        {
            return;
        }
        List<Vector2D> line = new List<Vector2D>(points);
        bool result = false;
        if (!DrawLineButNoSlice)
        {
            result = SliceAll(line).Count > 0;
        }
        foreach (Slice2DEndEvent e in sliceEndEvents.ToArray())
        {
            e(line, result);
        }
    }

    private List<Slice2D> SliceAll(List<Vector2D> line)
    {
        List<Slice2D> slices = new List<Slice2D>();
        foreach (Slicer2D slicer in Slicer2D.GetList())
        {
            if (slicer == null || slicer.slicingLayer != sliceLayer || !slicer.isActiveAndEnabled)
            {
                continue;
            }
            Slice2D slice = slicer.ComplexSlice(line);
            if (slice.gameObjects.Count > 0)
            {
                slices.Add(slice);
            }
        }
        foreach (Slice2D slice in slices)
        {
            foreach (Slice2DResultEvent e in resultEvents.ToArray())
            {
                e(slice);
            }
        }
        return slices;
    }
}
