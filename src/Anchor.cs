/*
 * Links anchors to the objects under them. The base check passes each hit to OnCheck, which
 * records this anchor in a holder on that object. After a slice, each piece's recorded anchors are
 * cleared and checked again, so each anchor re-links to the piece now under it.
 */
using com.puzzle.minigame.bases;
using com.puzzle.minigame.manager;
using UnityEngine;

/// <summary>
/// 多重物件切割鏈結專用錨點
/// </summary>
public class Anchor : LinkTarget
{
    protected override void OnCheck(Transform obj)
    {
        base.OnCheck(obj);

        AnchorObj myAnchors = null;
        if (null == (myAnchors = obj.GetComponent<AnchorObj>()))
            myAnchors = obj.transform.gameObject.AddComponent<AnchorObj>();
        myAnchors.AddAnchor(this);
    }

    protected override void OnSliceResult(Slice2D slice)
    {
        foreach (GameObject sliceObj in slice.gameObjects)
        {
            if (sliceObj.GetComponent<AnchorObj>())
            {
                // The list is copied first, because ResetAnchor swaps the list and Check may add
                // anchors back to this same holder.
                var anchors = sliceObj.GetComponent<AnchorObj>().GetAnchors.ToArray();
                sliceObj.GetComponent<AnchorObj>().ResetAnchor();
                for (int i = 0; i < anchors.Length; i++)
                {
                    anchors[i].Check();
                }

            }
        }
    }

    protected override void Start()
    {
        base.Start();
    }
}
