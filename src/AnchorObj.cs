/*
 * Keeps the list of anchors pinned to one sliceable object, and a child point that Magnet reads as
 * the place to pull. AddAnchor skips duplicates and then moves that child to the midpoint of the
 * two anchors farthest apart. ResetAnchor starts an empty list, and a holder that is still empty
 * when Start runs removes itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 鏈結錨點物件，掛在被切割的對象上
/// </summary>
public class AnchorObj : MonoBehaviour
{
    /// <summary>
    /// 錨點中心
    /// </summary>
    private GameObject _anchorCenter;

    /// <summary>
    /// 鏈結的錨點
    /// </summary>
    private List<Anchor> _anchor = new List<Anchor>();

    /// <summary>
    /// 錨點取得
    /// </summary>
    public List<Anchor> GetAnchors
    {
        get { return _anchor; }
    }

    /// <summary>
    /// 重置錨點
    /// </summary>
    public void ResetAnchor()
    {
        // A list already returned by GetAnchors keeps its old entries, because a new list replaces
        // it rather than being cleared.
        _anchor = new List<Anchor>();
    }

    /// <summary>
    /// 取得當前錨點的中心位置
    /// </summary>
    public Vector2 GetCenter
    {
        get
        {
            if (null == _anchorCenter)
            {
                return transform.position;
            }
            else
            {
                return _anchorCenter.transform.position;
            }
        }
    }

    public void UpdateAnchorsCenter()
    {
        if (_anchor == null || _anchor.Count == 0)
            return;
        if (null == _anchorCenter)
        {
            _anchorCenter = new GameObject(this.name + "_AnchorCenter");
            _anchorCenter.transform.SetParent(transform);
        }

        // 找出最大距離值
        float maximumDistance = 0;
        Vector3 centerPos = _anchor[0].transform.position;
        int count = _anchor.Count;
        for (var i = 0; i < count; i++)
        {
            // j starts at i, so each pair is measured once. With one anchor, the only pair is
            // itself at distance zero, so the center stays on that anchor. For example, anchors at
            // (0,0), (2,0) and (0,6) put the center at (1,3).
            for (var j = i; j < count; j++)
            {
                var distance = Vector2.Distance(_anchor[i].transform.position,
                    _anchor[j].transform.position);
                if (distance > maximumDistance)
                {
                    maximumDistance = distance;
                    centerPos =
                        Vector2.Lerp(
                            _anchor[i].transform.position, _anchor[j].transform.position,
                            0.5f);
                }
            }
        }

        _anchorCenter.transform.position = centerPos;
    }

    public void AddAnchor(Anchor newAnchor)
    {
        if (!_anchor.Contains(newAnchor))
        {
            _anchor.Add(newAnchor);
        }

        UpdateAnchorsCenter();
    }

    private void Start()
    {
        if (_anchor.Count == 0)
        {
            Destroy(this);
            return;
        }
    }
}
