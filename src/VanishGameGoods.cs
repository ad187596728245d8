/*
 * A sliceable item whose setup depends on type: a limited Slicer2D, no slicer, or a slicer on
 * Layer2. On each slice, every fragment with a body gets a mass in proportion to its share of the
 * first uncut area, and inherits the original mass, area and static flag. For Vanish items,
 * fragments not marked as main are destroyed after 0.5s, and a fracture sound plays.
 */
using System.Timers;
using DG.Tweening;
using UnityEngine;
using com.puzzle.minigame.game;

public class VanishGameGoods : IGameItem 
{
    float originMass;
    double originSize;
    GameObject sprite;
    public GoodsType type;
    bool isMainObj = false;
    bool statiFragment = false;
    float massMin = 0.1f;
    float vanishTime = 0.5f;

    /// <summary>
    /// 用于创建碎片时的初始化标记。切割时，初始化目标会被复制一份，可能会导致初始化重复。
    /// 可用于检测是否重复。
    /// </summary>
    bool allowInit = true;

	/// <summary>
    /// 初始化 Slice 功能
	/// </summary>
    private void InitBasicGoods()
    {
        // SlicerEvent sets allowInit false on every fragment, so a fragment's own Start skips this
        // setup and keeps the inherited values.
        if (!allowInit)
            return;
        isMainObj = true;
        Slicer2D slicer = GetComponent<Slicer2D>();
        if (type != GoodsType.NoSliceComponent)
        {
            if (!slicer)
            {
                slicer = gameObject.AddComponent<Slicer2D>();
            }
        }
        else
        {
            Destroy(this.GetComponent<Slicer2D>());
        }
        if(slicer)
        {
			slicer.slicingLimit = true;
			slicer.maxSlices = ConfigSettings.Configs.instance.gameSetting.SliceLimit;
        }
        statiFragment = false;
        // The static state is remembered here so Start can restore Static after the setup steps.
        if (GetComponent<Rigidbody2D>() && GetComponent<Rigidbody2D>().bodyType == RigidbodyType2D.Static)
        {
            statiFragment = true;
        }
        if (null != GetComponent<Rigidbody2D>())
        {
            originMass = GetComponent<Rigidbody2D>().mass;
            GetComponent<Rigidbody2D>().collisionDetectionMode = CollisionDetectionMode2D.Continuous;
            // The area is measured only while still zero. Fragments receive it copied, so every
            // later share is taken against the first uncut shape.
            if (originSize == 0)
            {
                // Uses the object's first polygon in world space, so scale is included in the
                // area.
                originSize = Polygon2DList.CreateFromGameObject(gameObject)[0].ToWorldSpace(transform).GetArea();
            }
        }
        if (type == GoodsType.AnotherLayer && GetComponent<Slicer2D>())
        {
            GetComponent<Slicer2D>().slicingLayer = Slicing2DLayer.Layer2;
        }
    }
	
    protected virtual void Start()
    {
        InitBasicGoods();
        var slicer = gameObject.GetComponent<Slicer2D>();
        if(null != slicer)
        {
            slicer.AddResultEvent(SlicerEvent);
        }
        if (statiFragment && GetComponent<Rigidbody2D>())
        {
            GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
        }
        
    }
	
	protected virtual void SlicerEvent(Slice2D slice)
    {
        bool found = false;
        foreach (GameObject obj in slice.gameObjects)
        {
            if (obj.GetComponent<Rigidbody2D>())
            {
                Polygon2D polya = obj.GetComponent<Slicer2D>().GetPolygon().ToWorldSpace(obj.transform);
                double newarea = polya.GetArea();
                obj.GetComponent<Rigidbody2D>().gravityScale = 1f;
                // With originSize 4 and originMass 2, a fragment of area 1 gets mass 0.5. A
                // fragment of area 0.1 would get 0.05, which is raised to the floor of 0.1.
                obj.GetComponent<Rigidbody2D>().mass = Mathf.Max(massMin, ((float)(newarea / originSize) * originMass));
                // Only fragments not marked as main become free to rotate.
                if (!obj.GetComponent<VanishGameGoods>().isMainObj)
                {
                    obj.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
                }
                if (statiFragment)
                {
                    obj.GetComponent<VanishGameGoods>().statiFragment = statiFragment;
                }
                if (type == GoodsType.Vanish)
                {
                    // Invoke calls the method by name after vanishTime; DestroyFunction spares
                    // main objects.
                    obj.GetComponent<VanishGameGoods>().Invoke("DestroyFunction",vanishTime);
                    found = true;
                }
                if (GoodsType.NoSliceComponent == type)
                {
                    found = true;
                }
                obj.GetComponent<Rigidbody2D>().collisionDetectionMode = CollisionDetectionMode2D.Discrete;
            }
            // Every fragment, with or without a body, is expected to carry this component, and it
            // takes the original mass and area for later cuts.
            obj.GetComponent<VanishGameGoods>().allowInit = false;
            obj.GetComponent<VanishGameGoods>().originMass = originMass;
            obj.GetComponent<VanishGameGoods>().originSize = originSize;
            GameObject.Destroy(obj.GetComponent<HingeJoint2D>());
        }
        // The sound plays at most once per slice, and only if a Vanish or NoSliceComponent
        // fragment with a body was found.
        if (found)
            com.puzzle.minigame.bases.MonoSingleton<com.puzzle.minigame.manager.AudioManager>.instance.PlayEffectMusic("Sfx_fracture");
    }

    void OnLink()
    {
        // Marking the object as main makes DestroyFunction leave it in place.
        isMainObj = true;
    }


    void DestroyFunction()
    {
        if (!isMainObj)
        {
            Destroy(this.gameObject);
        }
    }
}
