/*
 * Builds a physics rope from an anchor (this object unless anchorBody is already set) to a given
 * body. The rope is a chain of small node objects, each held to the one before it by a
 * max-distance DistanceJoint2D, and a LineRenderer on a RopeChecker that follows the body draws
 * it. Init must run first: it resets the shared builder state (prev, lastRope, ropeId), adds a
 * Line and calls CreateLineNode until the target is reached. Each node's Slicer2D result event
 * calls BreakLine, which destroys the sliced pieces and then tears down the chain. FixedUpdate
 * redraws the line from node positions.
 */
using UnityEngine;
using System.Collections.Generic;
using com.puzzle.minigame.bases;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.framework.view;
using com.puzzle.minigame.views;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.model;

public class MyRope : MonoBehaviour
{
    /// <summary>
    /// Start of the rope; Init falls back to this GameObject while it is unset, and every drawn
    /// line begins at its position.
    /// </summary>
    private GameObject anchorBody;
    /// <summary>
    /// One rope: its joints in creation order, the renderer that draws it and the RopeChecker
    /// transform that marks its far end.
    /// </summary>
    private class Line
    {
        public Line()
        {
            nodes = new List<AnchoredJoint2D>();
            lineRender = null;
            connectRopChecker = null;
        }
        public Line(List<AnchoredJoint2D> nodes, LineRenderer lineRender, Transform connectRopChecker)
        {
            this.nodes = nodes;
            this.lineRender = lineRender;
            this.connectRopChecker = connectRopChecker;
        }
        public List<AnchoredJoint2D> nodes;
        public LineRenderer lineRender;
        public Transform connectRopChecker;
    }

    #region 材质球

    [SerializeField]
    private Material material;
    private Material ropeMaterial;

    #endregion

    /// <summary>
    /// CreateJoint always adds to the last entry, so a Line must be added before any node is built;
    /// each Init that gets a body appends another entry.
    /// </summary>
    private List<Line> lines = new List<Line>();
    /// <summary>
    /// Joint of the most recently built node, pointing back to the node before it; SetLineMass and
    /// DestroyLineGroup walk the chain from here towards the anchor.
    /// </summary>
    private AnchoredJoint2D lastRope;
    private int ropeId = 0;
    /// <summary>
    /// Body the next node is jointed to; starts as the anchor and moves to each new node.
    /// </summary>
    private GameObject prev = null;

    /// <summary>
    /// Node spacing and joint length, and also the stop distance of the building loop in Init.
    /// </summary>
    private float lineCheckDistance = 0.25f;

    /// <summary>
    /// Joins gObject to connect so the pair can come closer but never move further apart than
    /// distance, like slack rope. Adding the joint also gives the object a Rigidbody2D, which the
    /// GetComponent below finds and gives drag 1.
    /// </summary>
    private AnchoredJoint2D CreateJoint(GameObject gObject, Rigidbody2D connect, float distance)
    {
        DistanceJoint2D joint = gObject.AddComponent<DistanceJoint2D>();
        joint.connectedBody = connect;
        joint.maxDistanceOnly = true;
        joint.autoConfigureDistance = false;
        joint.distance = distance;

        // Requires at least one Line in lines; with a single entry the index is 0.
        int lineindex = Mathf.Max(0, lines.Count - 1);
        lines[lineindex].nodes.Add(joint);

        Rigidbody2D rigidbody = gObject.GetComponent<Rigidbody2D>();
        rigidbody.drag = 1;
        return joint;
    }

    /// <summary>
    /// Sets each node body's mass to mass, clamped to at least 1, following connectedBody links
    /// from fromJoint back towards the anchor. It stops at a body with no joint, or at a joint
    /// linked to its own body. For example, a body of mass 25 gives each node 2.5, while mass 5
    /// gives 0.5, which becomes 1.
    /// </summary>
    private void SetLineMass(float mass, AnchoredJoint2D fromJoint)
    {
        if (null != fromJoint)
        {
            fromJoint.attachedRigidbody.mass = Mathf.Max(1, mass);
            if (null != fromJoint.connectedBody && fromJoint.connectedBody.GetComponent<AnchoredJoint2D>() != fromJoint)
            {
                SetLineMass(mass, fromJoint.connectedBody.GetComponent<AnchoredJoint2D>());
            }
        }
    }

    /// <summary>
    /// Destroys lineNode's object. Only when that object has the CheckIgnore tag, as every rope
    /// node has, does it first recurse to the joint on its connected body. The walk therefore
    /// passes through the nodes and stops at the first jointed object without the tag, which is
    /// still destroyed.
    /// </summary>
    private void DestroyLineGroup(AnchoredJoint2D lineNode)
    {
        if (null == lineNode) return;
        if (lineNode.gameObject.CompareTag("CheckIgnore"))
        {
            if (null != lineNode.connectedBody && lineNode.connectedBody.GetComponent<AnchoredJoint2D>() != lineNode)
            {
                Rigidbody2D rb = lineNode.connectedBody;
                AnchoredJoint2D joint = rb.GetComponent<AnchoredJoint2D>();
                DestroyLineGroup(joint);
            }
        }
        Destroy(lineNode.gameObject);
    }

    /// <summary>
    /// Slice handler for every node. It removes destroyed joints from each Line, moves the
    /// remaining nodes out from under this object to its parent, destroys the pieces the slice
    /// produced, sets the chain's mass to 1 and schedules the chain's removal.
    /// </summary>
    private void BreakLine(Slice2D slice)
    {
        for (int i = lines.Count - 1; i >= 0; i--)
        {
            for (int j = lines[i].nodes.Count - 1; j >= 0; j--)
            {
                if (null == lines[i].nodes[j])
                {
                    lines[i].nodes.RemoveAt(j);
                }
                else
                {
                    lines[i].nodes[j].transform.SetParent(transform.parent);
                }
            }
        }
        foreach (GameObject g in slice.gameObjects)
        {
            Destroy(g);
        }
        SetLineMass(1, lastRope);
        // Invoke can only call a method without parameters, so this runs the overload below after
        // roughly one frame's time.
        Invoke("DestroyLineGroup", Time.deltaTime);
    }

    private void DestroyLineGroup()
    {
        DestroyLineGroup(lastRope);
    }

    /// <summary>
    /// Places one node at position and joints it to prev with length lineCheckDistance. It then
    /// pushes position by lineCheckDistance along the angle worked out from position and ending;
    /// the loop in Init relies on this step to bring position up to the target. The trigger
    /// collider radius is half of distance, 0.125 for the 0.25 that Init passes.
    /// </summary>
    private GameObject CreateLineNode(Vector2 ending, Vector2D position, float distance)
    {
        double angle = Vector2D.Atan2(new Vector2D(ending), position);

        GameObject node = new GameObject();
        lastRope = CreateJoint(node, prev.GetComponent<Rigidbody2D>(), lineCheckDistance);
        
        
        node.transform.parent = transform;
        node.transform.position = position.ToVector2();
        node.name = "Rope " + ropeId;
        // This tag lets DestroyLineGroup continue past the node.
        node.tag = "CheckIgnore";
        var collider = node.AddComponent<CircleCollider2D>();
        collider.radius = distance / 2f;
        collider.isTrigger = true;
        position.Push(angle, lineCheckDistance);
        prev = node;

        ropeId++;

        node.AddComponent<Slicer2D>().AddResultEvent(BreakLine);
        return node;
    }

    /// <summary>
    ///隐藏绳子图片
    /// </summary>
    public void HideLineSprite()
    {
        // Clears the sprite on this object's SpriteRenderer, if it has one.
        SpriteRenderer renderer = GetComponent<SpriteRenderer>();
        if (null != renderer)
        {
            renderer.sprite = null;
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="connectedBody">绑定的物品刚体</param>
    /// <param name="showNailAnchor">是否显示绳子锚图</param>
    public void Init(GameObject connectedBody, bool showNailAnchor)
    {
        // Resets builder state so the new chain does not joint to nodes from a previous call.
        lastRope = null;
        ropeId = 0;
        prev = null;


        var ropeMat = MonoSingleton<PoolManager>.instance.LoadMaterial("longropeMat");
        // A copy, so changes to this rope's material stay off the loaded asset.
        ropeMaterial = new Material(ropeMat);

        if (null == anchorBody)
        {
            anchorBody = gameObject;
        }
        // With no body to tie to, no Line is added and nothing is built, so RenderNodes has
        // nothing to draw.
        if (null == connectedBody)
        {
            return;
        }

        Line line = new Line();
        lines.Add(line);

        Vector2D anchorPosition = new Vector2D(anchorBody.transform.position);

        if (null == material)
        {
            material = new Material(Shader.Find("Sprites/Default"));
        }
        else
        {
            material = new Material(material);
        }


        prev = anchorBody;
        ropeId = 1;
        GameObject node = null;
        lastRope = null;
        // Anchor at (0,0) and body at (1,0): nodes go at 0, 0.25 and 0.5, after which the
        // remaining 0.25 is not greater than lineCheckDistance and the loop ends. If the two start
        // within 0.25 of each other, no node is built.
        while (Vector2D.Distance(anchorPosition, new Vector2D(connectedBody.transform.position)) > lineCheckDistance)
        {
            node = CreateLineNode(connectedBody.transform.position, anchorPosition, lineCheckDistance);
        }
        // The last node gets a second joint, half as long, to the connected body. This joint also
        // enters line.nodes but does not replace lastRope.
        if (null != node)
        {
            //创建连接游戏物体的绳结
            CreateJoint(node, connectedBody.GetComponent<Rigidbody2D>(), lineCheckDistance / 2f);
            if (line.nodes.Count > 0)
            {
                // Node masses become a tenth of the body's mass, at least 1.
                SetLineMass(connectedBody.GetComponent<Rigidbody2D>().mass / 10f, lastRope);
            }
        }

        // The checker follows the connected body and hosts the line renderer; a GameObject named
        // SceneGoods has to exist for the parenting call.
        RopeChecker ropeChecker = new GameObject("RopeChecker").AddComponent<RopeChecker>();
        ropeChecker.transform.SetParent(GameObject.Find("SceneGoods").transform);
        ropeChecker.Init(connectedBody.transform);
        ropeChecker.useAnchor = false;
        ropeChecker.changeParent = false;
        ropeChecker.showNailSprite = showNailAnchor;
       
        line.connectRopChecker = ropeChecker.transform;
        LineRenderer ren = RenderInit(ropeChecker.transform);
        if (null != ren)
        {
            line.lineRender = ren;
        }
    }


    /// <summary>
    /// Reuses or adds a LineRenderer on the checker, with the copied rope material, width 0.1 and a
    /// tiled texture. The layer is set through LayerManager only when the anchor has a
    /// SpriteRenderer. Returns null for a null checker.
    /// </summary>
    private LineRenderer RenderInit(Transform ropeChecker)
    {
        if (null == ropeChecker) return null;
        LineRenderer ren = ropeChecker.GetComponent<LineRenderer>();
        if (null == ren)
        {
            ren = ropeChecker.gameObject.AddComponent<LineRenderer>();
        }
        ren.material = ropeMaterial;
        ren.startWidth = 0.1f;
        ren.endWidth = 0.1f;
        ren.textureMode = LineTextureMode.Tile;
        if (null != anchorBody.GetComponent<SpriteRenderer>())
        {
            Model<LayerManager>.Instance.SetLayer(ren, LayerGroup.Default, -6);
        }
        return ren;
    }


    /// <summary>
    /// Writes each Line's points: the anchor, then each joint's object in list order, then the
    /// checker. In the Init example this gives (0,0), (0,0), (0.25,0), (0.5,0), (0.5,0), (1,0),
    /// because the first node starts on the anchor and the last node is listed twice for its two
    /// joints.
    /// </summary>
    private void RenderNodes()
    {
        if (null == lines || lines.Count == 0) return;

        //关卡编辑器时 不流畅 不采用该方法
        if (
            null != BaseView<CuttingGame>.instance &&
            Model<CuttingGameData>.Instance.PlayState != PlayState.Created &&
            Model<CuttingGameData>.Instance.PlayState != PlayState.Preparing
            )
        {
            // Once a CuttingGame view exists and play has moved past Created and Preparing, every
            // renderer is hidden and nothing is redrawn.
            foreach (Line line in lines)
            {
                if (line.lineRender == null) continue;
                line.lineRender.enabled = false;
            }
            return;
        }


        //锚图显示点位
        foreach (Line line in lines)
        {
            if (null == line.lineRender) continue;

            List<Vector3> nodes = new List<Vector3>();

            bool isDrityNode = false;

            if (null != anchorBody)
            {
                nodes.Add(anchorBody.transform.position);
            }
            else
            {
                // Without an anchor the line starts at the first node, and the checker end is also
                // left off.
                isDrityNode = true;
            }


            foreach (AnchoredJoint2D r in line.nodes)
            {
                // The first destroyed joint cuts the list short and leaves out the checker, so a
                // broken rope is drawn only up to the last node before the gap.
                if (null == r)
                {
                    isDrityNode = true;
                    break;
                }
                nodes.Add(r.transform.position);
            }

            if (null != line.connectRopChecker && !isDrityNode)
            {
                nodes.Add(line.connectRopChecker.transform.position);
            }

            line.lineRender.positionCount = nodes.Count;
            line.lineRender.SetPositions(nodes.ToArray());
        }
    }

    /// <summary>
    /// Runs on every physics step, so the line follows the positions the joints were just moved to.
    /// </summary>
    void FixedUpdate()
    {
        RenderNodes();
    }

    private void Awake()
    {
    }

    void Start()
    {
    }


}
