/*
 * Turns a placed level item into an editable editor object. On creation it strips play-time
 * components, makes its body static, replaces its colliders with one circle for picking, and adds
 * a selection marker sized against the item's scale. Mouse down selects and starts a drag,
 * dragging moves the item, and right-clicking the selected item deletes it. Selecting another item
 * while Attach or Alignment mode is set links or aligns the previous selection; links are kept as
 * attached ids plus line objects redrawn every frame.
 */
using System.Collections.Generic;
using System.Linq;
using ChapterConfig;
using com.puzzle.minigame.bases;
using com.puzzle.minigame.manager;
using UnityEngine;

public class GameItemOperation : MonoBehaviour
{
    /// <summary>
    /// One link from this item to a parent item, drawn as a stretched line object plus a head
    /// marker placed at the parent.
    /// </summary>
    [System.Serializable]
    public class LinkTarget
    {
        private const float LineWidth = 0.05f;
        private const float AttachLineHeadSize = 3f;
        public GameObject attachLine;
        public GameObject attachLineHead;
        public GameItemOperation curParent;

        public LinkTarget(GameItemOperation curParent)
        {
            // The field is unset at construction, so both prefabs are instantiated here; they
            // start at zero scale and stay invisible until ResetSize gives them real sizes.
            if (null == attachLine)
            {
                GameObject prefabLine = Resources.Load("levelEditor/Line/line") as GameObject;
                attachLine = Instantiate(prefabLine);
                GameObject prefabHead = Resources.Load("levelEditor/Prefab/RopeTargetEditor") as GameObject;
                attachLineHead = Instantiate(prefabHead);
                attachLineHead.transform.localScale = Vector3.one * AttachLineHeadSize;
                attachLine.transform.localScale = Vector3.zero;
                attachLineHead.transform.localScale = Vector3.zero;
            }

            this.curParent = curParent;
        }

        /// <summary>
        /// Stretches the line's z scale to the link length, relying on UpdateAttachLine pointing
        /// its forward along the gap; a length of 2 gives a scale of (0.05, 0.05, 2).
        /// </summary>
        public void ResetSize(Vector3 distance)
        {
            attachLine.transform.localScale = new Vector3(LineWidth, LineWidth, distance.magnitude);
            attachLineHead.transform.localScale = Vector3.one * AttachLineHeadSize;
        }
    }

    public static GameObject SelectPrefab;

    private GameObject _select;
    private float _selectRadius = 0.25f;
    private Vector3 _originScale;
    private Vector3 _originSelectScale = Vector3.one * 0.5f;
    private CircleCollider2D _selectCollider;
    private SliceroidsColliderLineRenderer2D outlineRender;
    /// <summary>
    /// The single selected item, shared by all instances; Select reads it as the previous selection
    /// before replacing it.
    /// </summary>
    public static GameItemOperation CurrentSelect;

    public ChapterConfig.GameItemConfig.ItemInfoConfig
        itemInfo = new ChapterConfig.GameItemConfig.ItemInfoConfig();

    public List<LinkTarget> Parents = new List<LinkTarget>();
    public List<GameItemOperation> attachTarget = new List<GameItemOperation>();

    private static GameItemSetAttribute _setAttribute;

    /// <summary>
    /// Swaps the first Collider2D for a pick circle. If the marker prefab loads, the radius and
    /// marker scale are divided by the item's start scale so they keep a fixed world size.
    /// </summary>
    private Collider2D CreateSelectCollider()
    {
        // Immediate removal, since Destroy would leave the old collider in place until the end of
        // the frame.
        DestroyImmediate(GetComponent<Collider2D>());
        _selectCollider = gameObject.AddComponent<CircleCollider2D>();
        _selectCollider.radius = _selectRadius;
        _selectCollider.offset = Vector2.zero;
        if (null == SelectPrefab)
        {
            SelectPrefab = MonoSingleton<PoolManager>.instance.LoadEditorItem<GameObject>("Prefab/Select");
        }

        if (null != SelectPrefab)
        {
            _select = Instantiate(SelectPrefab);
            _select.transform.SetParent(transform);
            _select.transform.localPosition = Vector3.zero;
            // Example: start scale (2, 2) gives x = y = 0.5, so the 0.25 radius becomes 0.125
            // locally, which is 0.25 in world space.
            var x = 1.0f / transform.localScale.x;
            var y = 1.0f / transform.localScale.y;
            _selectRadius *= (x + y) / 2;
            _originSelectScale = new Vector3(_originSelectScale.x * x, _originSelectScale.y * y);
        }

        return _selectCollider;
    }

    /// <summary>
    /// Keeps the marker and pick radius at a fixed world size when the item is rescaled after
    /// Start: growing from scale 1 to 2 gives scaleX = 2, which halves the marker scale and the
    /// radius.
    /// </summary>
    private void UpdateSelectScale()
    {
        var scaleX = transform.localScale.x / _originScale.x;
        var scaleY = transform.localScale.y / _originScale.y;
        _select.transform.localScale = new Vector3(_originSelectScale.x / scaleX, _originSelectScale.y / scaleY);
        var scale = (scaleX + scaleY) / 2;
        _selectCollider.radius = _selectRadius / scale;
    }

    public int SceneID
    {
        get { return itemInfo.ItemIdInScene; }
    }

    /// <summary>
    /// Counts live editor items.
    /// </summary>
    public static int CurrentActiveGameOperationNumber { get; private set; }

    /// <summary>
    /// Runs from Awake, so these play-time behaviours are removed before they can start; Target is
    /// only disabled, not destroyed.
    /// </summary>
    public void DestroyNoNeedCompInEditor()
    {
        Destroy(GetComponent<MyRope>());
        // global:: selects the top-level LinkTarget component rather than the nested class of the
        // same name.
        Destroy(GetComponent<global::LinkTarget>());
        Destroy(GetComponent<MyBomb>());
        Destroy(GetComponent<VanishGameGoods>());
        Destroy(GetComponent<com.puzzle.minigame.CatActor.Character>());
        DisableComponent<com.puzzle.minigame.CatActor.Target>();
        Destroy(GetComponent<Rocket>());
    }

    void DisableComponent<T>() where T : Behaviour
    {
        T t = GetComponent<T>();
        if (null != t)
        {
            t.enabled = false;
        }
    }

    /// <summary>
    /// Clones the object with no links, gives it a cloned itemInfo and a fresh id, then selects the
    /// copy.
    /// </summary>
    public GameObject Copy()
    {
        var item = Instantiate(gameObject);
        var op = item.GetComponent<GameItemOperation>();
        // The copy's Start builds its own selection marker, so the cloned one goes.
        if (null != _select)
            Destroy(item.transform.Find(_select.name).gameObject);
        op.attachTarget = new List<GameItemOperation>();
        op.Parents = new List<LinkTarget>();
        // Instantiate adds a "(Clone)" suffix; restoring the name keeps name checks such as the
        // "Rope" test in SpecialTreatment working.
        item.gameObject.name = gameObject.name;
        item.GetComponent<GameItemOperation>().itemInfo = CopyInfo();
        // Like an item made from the palette, the copy takes its instance id, which no live item
        // shares.
        item.GetComponent<GameItemOperation>().itemInfo.ItemIdInScene = item.GetComponent<GameItemOperation>().GetInstanceID();
        item.GetComponent<GameItemOperation>().Select();
        return item;
    }

    public ChapterConfig.GameItemConfig.ItemInfoConfig CopyInfo()
    {
        var info = this.itemInfo.Clone();
        return info as ChapterConfig.GameItemConfig.ItemInfoConfig;
    }

    /// <summary>
    /// Base mass for the item's name times a scale factor from the transform, floored at 0.0001 so
    /// it never reaches zero.
    /// </summary>
    public float GetCurrentMass()
    {
        return Mathf.Max(0.0001f,
            MonoSingleton<ResourcesConfig>.instance.GetBasicMass(itemInfo.ItemName) *
            Utils.GetMassScale(transform));
    }

    /// <summary>
    /// Writes the current transform into itemInfo and returns that same object rather than a copy.
    /// </summary>
    public ChapterConfig.GameItemConfig.ItemInfoConfig GenerateItemInfo()
    {
        itemInfo.PositionX = transform.position.x;
        itemInfo.PositionY = transform.position.y;
        itemInfo.AngleZ = transform.rotation.eulerAngles.z;
        itemInfo.LocalScaleX = transform.localScale.x;
        itemInfo.LocalScaleY = transform.localScale.y;
        return itemInfo;
    }

    private void Awake()
    {
        // Balanced by the decrement in OnDestroy.
        CurrentActiveGameOperationNumber++;
        DestroyNoNeedCompInEditor();
    }

    // Use this for initialization
    private void Start()
    {
        // This start scale is the baseline UpdateSelectScale divides by.
        _originScale = transform.localScale;
        if (GetComponent<Rigidbody2D>())
        {
            // A static body keeps physics from moving items while they are edited.
            GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
        }

        var circle = CreateSelectCollider();
        var colliders = GetComponentsInChildren<Collider2D>();
        // Every other collider, children's included, is removed so only the circle answers mouse
        // events.
        for (int i = 0, len = colliders.Length; i < len; i++)
        {
            if (colliders[i] != circle)
            {
                Destroy(colliders[i]);
            }
        }

        SpecialTreatment();
        var rRange = transform.Find("colliderRange");
        if (null != rRange)
        {
            rRange.gameObject.SetActive(true);
            var sr = rRange.GetComponent<SpriteRenderer>();
            if (null != sr && null != GetComponent<SpriteRenderer>())
            {
                // The range sprite's order is offset by the item's own order, e.g. 1 on an item at
                // 5 becomes 6, so it draws relative to the item.
                sr.sortingOrder += GetComponent<SpriteRenderer>().sortingOrder;
            }
        }
    }

    private void Update()
    {
        UpdateAttachLine();
        UpdateSelectScale();
    }

    /// <summary>
    /// Unlinks in both directions: each child destroys its link lines to this item and this item's
    /// id list drops the child, then this item's own links are cleared and it is removed from each
    /// parent's attachTarget.
    /// </summary>
    private void OnDestroy()
    {
        CurrentActiveGameOperationNumber--;
        foreach (var target in attachTarget)
        {
            target.ClearAttach(this);
        }

        foreach (var p in Parents)
        {
            ClearAttach();
            p.curParent.attachTarget.Remove(this);
        }

        // Runs after the lines above are destroyed, removing the now empty LinkTarget entries that
        // point at this item.
        foreach (var target in attachTarget)
        {
            target.Parents.Remove(target.Parents.FirstOrDefault(x => x.curParent == this));
        }
    }

    private void SpecialTreatment()
    {
        if (gameObject.name == "Rope" && GetComponent<SpriteRenderer>())
        {
            GetComponent<SpriteRenderer>().color = Color.red;
        }
    }

    private void ClearAttach()
    {
        foreach (var target in Parents)
        {
            ClearAttach(target);
        }
    }

    private void ClearAttach(GameItemOperation parent)
    {
        LinkTarget target = Parents.FirstOrDefault(x => x.curParent == parent);
        if (target != null)
        {
            ClearAttach(target);
        }
    }

    /// <summary>
    /// Destroys the link's line objects and removes this item's id from the parent's attached ids;
    /// the LinkTarget entry itself stays in Parents for the caller to remove.
    /// </summary>
    private void ClearAttach(LinkTarget p)
    {
        if (null != p.attachLine)
        {
            Destroy(p.attachLine);
        }

        if (null != p.attachLineHead)
        {
            Destroy(p.attachLineHead);
        }

        var pItemInfo = p.curParent.itemInfo;

        if (pItemInfo != null)
        {
            pItemInfo.AttachItemID.Remove(itemInfo.ItemIdInScene);
        }
    }

    public void UpdateAttachLine()
    {
        foreach (var p in Parents)
        {
            if (p != null)
            {
                var pTransform = p.curParent.gameObject.transform;
                // The 2D cast drops z. With the item at (0,0) and the parent at (4,0), the line is
                // centred at (2,0), faces +x, and is 4 long.
                var distance = ((Vector2)pTransform.position - (Vector2)gameObject.transform.position);
                if (null != p.attachLine)
                {
                    p.attachLine.transform.position = gameObject.transform.position + (Vector3)distance / 2;
                    p.attachLine.transform.forward = (Vector3)distance;
                    p.ResetSize(distance);
                }

                if (null != p.attachLineHead)
                {
                    p.attachLineHead.transform.position = (Vector2)pTransform.position;
                }
            }
        }
    }

    /// <summary>
    /// Setting Attach, SetPatrolEnd or Alignment tints only that mode's button yellow; setting Null
    /// turns all three buttons white.
    /// </summary>
    public static GameItemSetAttribute SetControlAttribute
    {
        get { return _setAttribute; }
        set
        {
            _setAttribute = value;
            switch (_setAttribute)
            {
                case GameItemSetAttribute.Attach:
                    LevelEditorManager.MainCanvas.transform.Find("Control/Attach")
                        .GetComponent<UnityEngine.UI.Image>().color = new Color(1, 0.9f, 0);
                    break;
                case GameItemSetAttribute.SetPatrolEnd:
                    GameObject.Find("SetPatrolEndBtn").GetComponent<UnityEngine.UI.Image>().color =
                        new UnityEngine.Color(1, 0.9f, 0);
                    break;
                case GameItemSetAttribute.Alignment:
                    GameObject.Find("Alignment").GetComponent<UnityEngine.UI.Image>().color =
                        new UnityEngine.Color(1, 0.9f, 0);
                    break;
                case GameItemSetAttribute.Null:
                    GameObject.Find("SetPatrolEndBtn").GetComponent<UnityEngine.UI.Image>().color =
                        UnityEngine.Color.white;
                    LevelEditorManager.MainCanvas.transform.Find("Control/Attach")
                        .GetComponent<UnityEngine.UI.Image>().color = Color.white;
                    GameObject.Find("Alignment").GetComponent<UnityEngine.UI.Image>().color =
                        UnityEngine.Color.white;
                    break;
            }
        }
    }

    /// <summary>
    /// Ensures an outline renderer exists, hides the previous selection's outline, applies any
    /// pending Attach or Alignment action between the previous selection and this item, then makes
    /// this item the selection and refreshes the info panel.
    /// </summary>
    public void Select()
    {
        outlineRender = GetComponent<SliceroidsColliderLineRenderer2D>();
        if (null == outlineRender)
        {
            outlineRender = gameObject.AddComponent<SliceroidsColliderLineRenderer2D>();
            outlineRender.color = Utils.ColorRgb255(44, 22, 22, 255);
            outlineRender.enabled = false;
        }

        if (null != CurrentSelect && CurrentSelect != this)
        {
            CurrentSelect.outlineRender.enabled = false;
            // In Attach mode the previous selection becomes the parent: its id list gains this
            // item's id and this item stores a LinkTarget to it. An id already present is ignored,
            // and the mode then stays set.
            if (SetControlAttribute == GameItemSetAttribute.Attach && CurrentSelect != this)
            {
                var p = CurrentSelect;
                if (!p.itemInfo.AttachItemID.Contains(itemInfo.ItemIdInScene))
                {
                    p.itemInfo.AttachItemID.Add(itemInfo.ItemIdInScene);
                    p.attachTarget.Add(this);
                    Parents.Add(new LinkTarget(p));
                    SetControlAttribute = GameItemSetAttribute.Null;
                }
            }

            // Alignment moves the previous selection onto this item's position and leaves the
            // mode.
            if (SetControlAttribute == GameItemSetAttribute.Alignment && CurrentSelect != this)
            {
                CurrentSelect.transform.position = transform.position;
                SetControlAttribute = GameItemSetAttribute.Null;
            }
        }

        outlineRender.enabled = true;
        CurrentSelect = this;
        LevelEditorManager.UpdateItemInformation(this);
    }

    private void OnMouseDrag()
    {
        var position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        position.z = 0;
        // Subtracting the offset stored at mouse down keeps the grabbed point under the cursor;
        // grab 0.5 right of centre and the centre stays 0.5 left of the cursor.
        position -= _dragOffset;
        // Holding Left Ctrl keeps x, so the item moves only vertically; Left Shift keeps y.
        if (Input.GetKey(KeyCode.LeftControl))
        {
            position.x = gameObject.transform.position.x;
        }

        if (Input.GetKey(KeyCode.LeftShift))
        {
            position.y = gameObject.transform.position.y;
        }

        gameObject.transform.position = position;
        LevelEditorManager.UpdatePositionText(this);
    }

    /// <summary>
    /// Static and shared by all items; OnMouseDown sets it before each drag.
    /// </summary>
    private static Vector3 _dragOffset;

    private void OnMouseDown()
    {
        var position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        position.z = 0;
        _dragOffset = position - gameObject.transform.position;
        Select();
    }

    private void OnMouseOver()
    {
        // Only a right click on the already selected item deletes it; OnDestroy then removes its
        // links.
        if (Input.GetMouseButtonDown(1) && CurrentSelect == this)
        {
            LevelEditorManager.ResetItemInformation();
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Changes only the SpriteRenderer on this object; children and objects without one are left
    /// unchanged.
    /// </summary>
    public void SetLayer(int order, string layerName = "UI")
    {
        if (gameObject.GetComponent<SpriteRenderer>())
        {
            gameObject.GetComponent<SpriteRenderer>().sortingLayerName = layerName;
            gameObject.GetComponent<SpriteRenderer>().sortingOrder = order;
        }
    }
}
