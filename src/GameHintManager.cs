/*
 * Records and redraws slice hints in the editor. Each distinct slice becomes a line of points
 * stamped with the time elapsed since startTime, is appended to hints, and all hints are then
 * redrawn under a freshly created HintRoot object. HintTools draws the lines, and its renderer
 * list is copied into the static hintRootLine, which DeleteLastHint uses to find the newest line.
 * Hints can also be replaced wholesale from a config or cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.puzzle.minigame;
using ChapterConfig;
using com.puzzle.minigame.bases;
using com.puzzle.minigame.framework;
using com.puzzle.minigame.manager;
using UnityEngine;

public class GameHintManager : MonoSingleton<GameHintManager>
{
    public float startTime = 0;
    private List<Vector2D> lastSlicePoints = new List<Vector2D>();

    public List<GameHintConfig.line> hints = new List<GameHintConfig.line>();

    public static Transform hintRoot;

    public static List<LineRenderer> hintRootLine = new List<LineRenderer>();

    private void Start()
    {
        RecreateHintRoot();
    }

    public void OnSliceEnd(Slice2D slice)
    {
        if (slice.gameObjects.Count > 0)
        {
            foreach (var obj in slice.gameObjects)
            {
                // Objects made by the slice lose their editor operation component.
                Destroy(obj.GetComponent<GameItemOperation>());
            }
        }

        // Both Except results being empty means the two point sets hold the same points, ignoring
        // order and repeats, so a repeated slice adds no hint.
        if (slice.slice.Except(lastSlicePoints).Count() == 0 && lastSlicePoints.Except(slice.slice).Count() == 0)
        {
            return;
        }

        lastSlicePoints = slice.slice;
        List<Vector2> v2s = new List<Vector2>();
        foreach (var v in slice.slice)
        {
            v2s.Add(new Vector2((float) v.x, (float) v.y));
        }

        GameHintConfig.line nLine = new GameHintConfig.line();
        nLine.points = v2s.ToArray();
        var nTime = Time.time - startTime;
        // Rounds through text to two decimals, e.g. 3.14159 becomes "3.14" and then 3.14.
        nTime = float.Parse(nTime.ToString("f2"));
        nLine.timeLine = nTime;
        hints.Add(nLine);
        UpdateHint();
    }

    private void UpdateHint()
    {
        RecreateHintRoot();
        HintTools.ShowHint(hints, hintRoot);
        hintRootLine = HintTools.hintRootLine;
    }

    public void UpdateHint(GameHintConfig config)
    {
        hints = config.lines;
        UpdateHint();
    }

    public static bool DeleteLastHint()
    {
        // The newest line is looked up by name; with three lines this finds hintLine_2. If no such
        // object exists, nothing is removed and false is returned.
        GameObject target = GameObject.Find("hintLine_" + (hintRootLine.Count - 1).ToString());
        if (null != target)
        {
            Destroy(target);
            hintRootLine.RemoveAt(hintRootLine.Count - 1);
            MonoSingleton<GameHintManager>.instance.hints.RemoveAt(
                MonoSingleton<GameHintManager>.instance.hints.Count - 1);
        }
        else
        {
            return false;
        }

        MonoSingleton<GameHintManager>.instance.UpdateHint();
        return true;
    }

    public void ClearHint()
    {
        RecreateHintRoot();
        // The drawing root is renewed and the list emptied, but nothing is redrawn until the next
        // update.
        hints = new List<GameHintConfig.line>();
    }

    private void RecreateHintRoot()
    {
        if (null != hintRoot)
        {
            // The old root goes and the renderer list is reset to match.
            Destroy(hintRoot.gameObject);
            hintRootLine = new List<LineRenderer>();
        }

        hintRoot = new GameObject("HintRoot").transform;
    }

    protected override void Init()
    {
    }

    protected override void DisInit()
    {
    }
}
