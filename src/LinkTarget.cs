/*
 * Pins objects to this point. Check queries what overlaps the point and skips this object,
 * ignore-tagged objects and other link points. It reparents each remaining hit here, joins it to
 * this object's joint and freezes it, as the public switches allow. Sliceable hits also get this
 * collider as a slicer anchor and a slice callback. After a slice, the pieces move to this
 * object's parent, and Check runs again to re-link them.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using com.puzzle.minigame.bases;
using com.puzzle.minigame.manager;

public abstract class LinkTarget : MonoBehaviour
{
    public const string CHECK_IGNORE = "CheckIgnore";

    [SerializeField] protected Transform linkTarget;

    public bool useAnchor = true;
    public bool changeParent = true;
    public bool freezMain = true;

    /// <summary>
    /// When false, Check still links hits but registers no slicer anchors or callbacks.
    /// </summary>
    protected bool reCheck = true;

    public bool showNailSprite = true;

    private Sprite _sprite;
    private AnchoredJoint2D _myJoint;
    private readonly HashSet<Slicer2D> _hookedSlicers = new HashSet<Slicer2D>();

    protected void SetLayer(GameObject obj, int order)
    {
        obj.GetComponent<SpriteRenderer>().sortingOrder = order;
    }

    protected virtual void Start()
    {
        _myJoint = GetComponent<AnchoredJoint2D>();
        if (null != _myJoint)
        {
            // The first run comes after one frame's delta, then it repeats every 0.5 s while the
            // joint has no connected body. OnDestroy cancels it.
            InvokeRepeating(nameof(CheckWithJoint), Time.deltaTime, 0.5f);
        }

        if (showNailSprite)
        {
            _sprite = MonoSingleton<PoolManager>.instance.LoadSprite("goods", "Nail");
            SetSprite(_sprite);
        }
    }

    protected abstract void OnSliceResult(Slice2D slice);

    public void SetSprite(Sprite sprite = null)
    {
        SpriteRenderer spr = null;
        // A renderer is added if missing, and a null sprite clears the shown image.
        if (null == (spr = GetComponent<SpriteRenderer>()))
            spr = gameObject.AddComponent<SpriteRenderer>();
        _sprite = sprite;
        spr.sprite = _sprite;
    }

    /// <summary>
    /// 檢查聯結狀態
    /// </summary>
    private void CheckWithJoint()
    {
        if (_myJoint.connectedBody == null)
            Check();
    }

    private void OnDestroy()
    {
        CancelInvoke();
    }

    /// <summary>
    /// 加入外掛錨點到切割對象
    /// </summary>
    public static void AddSliceAnchor(Slicer2D slicer, Collider2D add)
    {
        slicer.anchors = true;
        // A one-slot list holding null is treated as empty and is filled in place.
        if (slicer.anchorsList.Length == 1 && slicer.anchorsList[0] == null)
        {
            slicer.anchorsList[0] = add;
            return;
        }

        if (slicer.anchorsList.Contains(add))
            return;
        var cols = slicer.anchorsList.ToList();
        cols.Add(add);
        slicer.anchorsList = cols.ToArray();
    }

    private void SliceResult(Slice2D slice)
    {
        if (useAnchor)
        {
            foreach (var sliceObject in slice.gameObjects)
            {
                // Each piece drops every anchor collider, not only this one, before Check adds
                // this point back to the piece it overlaps.
                sliceObject.GetComponent<Slicer2D>().anchors = false;
                sliceObject.GetComponent<Slicer2D>().anchorsList = new Collider2D[0];
                sliceObject.transform.SetParent(transform.parent);
            }
        }

        // Cleared so that Check can pick a new VanishGameGoods target among the pieces.
        linkTarget = null;
        OnSliceResult(slice);
        Check();
    }

    protected virtual void OnCheck(Transform obj)
    {
    }

    /// <summary>
    /// 檢查是否有可以鏈結的物件
    /// </summary>
    protected void Check()
    {
        // A zero direction makes this a point query, which returns the colliders overlapping this
        // position.
        var hits = Physics2D.RaycastAll(transform.position, Vector2.zero, float.PositiveInfinity);
        int count = hits.Length;
        for (int i = 0; i < count; i++)
        {
            // 跳過自己、被切割對象、有套入過該類行的對象
            if (hits[i].transform == transform)
                continue;
            if (hits[i].transform.CompareTag(CHECK_IGNORE))
                continue;
            // Other link points are skipped, so link points never pin each other.
            if (hits[i].transform.GetComponent<LinkTarget>())
                continue;
            var slicer = hits[i].transform.GetComponent<Slicer2D>();
            if (null != slicer)
            {
                // The slice callback is registered once a slicer, however often Check finds it
                // again.
                if (reCheck)
                {
                    if (useAnchor)
                        AddSliceAnchor(slicer, GetComponent<Collider2D>());
                    if (_hookedSlicers.Add(slicer))
                        slicer.AddResultEvent(SliceResult);
                }

                if (null == linkTarget && hits[i].transform.gameObject.GetComponent<VanishGameGoods>())
                {
                    linkTarget = hits[i].transform;
                }
            }

            // 偵測Rigidbody
            CheckRigid(hits[i].transform);

            OnCheck(hits[i].transform);
            // Any component on the hit object with an OnLink method is notified, and none is
            // required.
            hits[i].transform.gameObject.SendMessage("OnLink", SendMessageOptions.DontRequireReceiver);
        }
    }

    private void CheckRigid(Transform t)
    {
        if (null == t)
            return;
        // Reparenting happens for every hit, with or without a rigidbody.
        if (changeParent)
            t.SetParent(transform);
        Rigidbody2D rigid = t.GetComponent<Rigidbody2D>();
        if (rigid && useAnchor && null != _myJoint)
        {
            // When several bodies are hit, the joint ends up connected to the last one.
            _myJoint.connectedBody = rigid;
            if (freezMain)
                rigid.constraints = RigidbodyConstraints2D.FreezeAll;
        }
    }
}
