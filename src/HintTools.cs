/*
 * Draws hint lines from level config and animates a finger sprite along a path. Both are tracked
 * in static state: every LineRenderer made by ShowHint goes into hintRootLine, and at most one
 * finger object is kept in spriteFinger. Clear destroys both sets. The lines are parented under a
 * given root, or else handed to CutGameGit's goods.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using com.puzzle.minigame.bases;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame;
using com.puzzle.minigame.game;

public class HintTools : MonoBehaviour {
	public static List<LineRenderer> hintRootLine = new List<LineRenderer>(); 
	static GameObject spriteFinger;
	public static void CutHint(List<Vector2> pointsList)
	{
		Slicer2DController.instance.ComplexSlice(pointsList);
	}
	
	/// <summary>
	/// The list is replaced before drawing, so hintRootLine then holds only this call's lines.
	/// Names count only created lines: for hints [a, null, b] the objects become hintLine_0 and
	/// hintLine_1.
	/// </summary>
	public static void ShowHint(List<ChapterConfig.GameHintConfig.line> hints,Transform root)
	{
		int idx = 0;
		hintRootLine = new List<LineRenderer>();
		foreach (var line in hints)
		{
			var obj = ShowHint(line,root);
			if(null != obj)
			{
				obj.name = "hintLine_"+(idx++);
			}
		}
	}

    public static GameObject ShowHint(ChapterConfig.GameHintConfig.line line, Transform root = null)
    {
		if(null == line) return null;
		GameObject lineObj = GameObject.Instantiate(Resources.Load("levelEditor/Prefab/lineObj") as GameObject);
		// Assigning a new Material copies the shared one, so the texture scale set next changes
		// only this line and not every user of the prefab material.
		lineObj.GetComponent<Renderer>().material = new Material(lineObj.GetComponent<Renderer>().material);
		lineObj.GetComponent<Renderer>().material.SetTextureScale("_MainTex", new Vector2(1.5f, 0.5f));
		if(null == root)
		{
			MonoSingleton<CutGameGit>.instance.AddGoods(lineObj);
		}else{
			lineObj.transform.SetParent(root);
		}
		
		var lineRender = lineObj.GetComponent<LineRenderer>();
		List<Vector3> linelist = new List<Vector3>();
		foreach (var p in line.points)
		{
			linelist.Add(p);
		}
		// Each config point becomes one LineRenderer position, in the same order.
		lineRender.positionCount = line.points.Length;
		lineRender.SetPositions(linelist.ToArray());
		hintRootLine.Add(lineRender);
		
		Model<LayerManager>.Instance.SetLayer(lineRender, LayerGroup.UILayer);
		return lineObj;
    }

    /// <summary>
    /// The optional percents pick a slice of the path. They are clamped to 0..1 and used only when
    /// start is below end; otherwise the whole path is used.
    /// </summary>
    public static void AnimFollowHint(Vector2[] path,string iconPath = "views/UI_GAME_01",string fileName = "UI_game_finger@2x",float duration = 2f, float startPercent = 0, float endPercent = 1)
    {
		if (path.Length == 0)
		{
			return ;
		}	
		Sprite sprite = MonoSingleton<PoolManager>.instance.LoadSprite(iconPath, fileName);
		if (iconPath == null)
			return;

        List<Vector3> pathList = new List<Vector3>();
		int startIdx = 0;
		int endIdx = path.Length;	
		startPercent = Mathf.Clamp(startPercent, 0f, 1f);
		endPercent = Mathf.Clamp(endPercent, 0f, 1f);
        if (startPercent < endPercent)
        {
            // Both bounds round up. For 10 points, 0.25 to 0.75 gives startIdx ceil(2.5)=3 and
            // endIdx ceil(7.5)=8, so points 3 to 7 are used.
            startIdx = (int)Mathf.Ceil(endIdx * startPercent);
            endIdx = (int) Mathf.Ceil(endIdx * endPercent);
        }
        for (int i = startIdx; i < endIdx; ++i)
        {
            pathList.Add(path[i]);
        }
        // A window too narrow to hold a point shows no finger, as an empty path does.
        if (pathList.Count == 0)
            return;

        // Only one finger exists at a time; showing a new hint removes the previous one.
        GameObject.Destroy(spriteFinger);
        spriteFinger = new GameObject();
		MonoSingleton<CutGameGit>.instance.AddGoods(spriteFinger);
		spriteFinger.transform.localScale = Vector3.one * 0.65f;
		SpriteRenderer spriteRenderer = spriteFinger.AddComponent<SpriteRenderer>();
		spriteRenderer.sprite = sprite;
		Model<LayerManager>.Instance.SetLayer(spriteRenderer, LayerGroup.UILayer);
		// The sprite starts fully transparent at the first point and fades in at the start of the
		// sequence.
		spriteRenderer.color = new Color(1, 1, 1, 0);
		spriteFinger.transform.position = pathList[0];

		// Fade in over 0.2s, follow the points linearly over duration, then fade out over 0.5s.
		// SetLoops(-1) repeats this without end, and SetUpdate(true) makes it ignore
		// Time.timeScale, so it still plays while the game is paused.
		Sequence s = DOTween.Sequence();
		s.Append(spriteRenderer.DOFade(1f, 0.2f));
		s.Append(spriteFinger.transform.DOPath(pathList.ToArray(), duration ,PathType.Linear,PathMode.Full3D,10));
		s.Append(spriteRenderer.DOFade(0f, 0.5f));
		s.SetLoops(-1);
		s.SetUpdate(true);

    }

    private static void ClearAnimObj()
    {
        GameObject.Destroy(spriteFinger);
    }

    public static void Clear()
    {
        ClearAnimObj();
        foreach (var lr in hintRootLine)
        {
            // Lines already destroyed elsewhere compare equal to null in Unity and are skipped.
            if (null != lr)
                GameObject.Destroy(lr.gameObject);
        }
        hintRootLine = new List<LineRenderer>();
    }
}
