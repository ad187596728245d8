/*
 * Assigns Unity sorting layers and orders to canvases and renderers, grouped by LayerGroup. For
 * each group it remembers the highest and lowest order handed out, so new items can be stacked
 * above or below them. Init must run first to create the five group records and the list of open
 * game-view canvases. GameViewOnCreate puts a canvas on the UI camera at order 0 of UILayer and
 * records it, and GameViewOnClose drops it. The count of open views then pulls a raised canvas
 * closer to the camera.
 */
using com.puzzle.minigame.manager;
using com.puzzle.minigame.framework.models;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GroupInfo
{
    public int maxOrder;
    public int minLayer;
    /// <summary>
    /// Widens the recorded range. Both fields start at 0, so maxOrder never drops below 0 and
    /// minLayer never rises above 0; values 3 then -2 give maxOrder 3 and minLayer -2.
    /// </summary>
    public void SetValue(int value)
    {
        maxOrder = Mathf.Max(value, maxOrder);
        minLayer = Mathf.Min(value, minLayer);
    }
}

public class GameViewOpenInfo
{
    public Canvas canvas;
    public GameViewOpenInfo(Canvas canvas)
    {
        this.canvas = canvas;
    }
}

public class LayerManager : Model<LayerManager>
{
    /// <summary>
    /// 所有层级以及最低层深级
    /// </summary>
    public Dictionary<LayerGroup, GroupInfo> layerGroup;

    /// <summary>
    /// 当前打开的游戏窗口，控制创建深度
    /// </summary>
    private List<GameViewOpenInfo> activeGameViews;
    private int viewCanvasMaxPlaneDistance = 10;

    public void Init()
    {
        layerGroup = new Dictionary<LayerGroup, GroupInfo>();
        layerGroup.Add(LayerGroup.Default, new GroupInfo());
        layerGroup.Add(LayerGroup.Backgroud, new GroupInfo());
        layerGroup.Add(LayerGroup.Item, new GroupInfo());
        layerGroup.Add(LayerGroup.UILayer, new GroupInfo());
        layerGroup.Add(LayerGroup.UIFront, new GroupInfo());
        activeGameViews = new List<GameViewOpenInfo>();
    }

    /// <summary>
    /// 窗口创建时处理窗口层级信息
    /// </summary>
    public void GameViewOnCreate(Canvas canvas)
    {
        //设置渲染模式
        canvas.renderMode = RenderMode.ScreenSpaceCamera;
        //设置渲染相机
        canvas.worldCamera = CameraManager.getUICamera;
        //一个渲染队列下的窗口深度
        canvas.planeDistance = viewCanvasMaxPlaneDistance;
        Model<LayerManager>.Instance.SetLayer(canvas, LayerGroup.UILayer, 0);
        activeGameViews.Add(new GameViewOpenInfo(canvas));
    }

    public void GameViewOnClose(Canvas canvas)
    {
        // Removes the first record for this canvas; if none matches, Find returns null and Remove
        // does nothing.
        activeGameViews.Remove(activeGameViews.Find(x => x.canvas == canvas));
    }
    /// <summary>
    /// 设置ui层级
    /// </summary>
    /// <param name="canvas">canvas组件</param>
    /// <param name="group">层级组</param>
    /// <param name="value">层级深度</param>
    public void SetLayer(Canvas canvas, LayerGroup group, int value)
    {
        if (null == canvas)
        {
            return;
        }
        // The enum member's name is used as the sorting layer name. A group not added in Init
        // makes layerGroup[group] throw KeyNotFoundException.
        canvas.sortingLayerName = group.ToString();
        canvas.sortingOrder = value;
        layerGroup[group].SetValue(value);
    }

    /// <summary>
    /// 设置ui层级递进
    /// </summary>
    /// <param name="canvas">canvas组件</param>
    /// <param name="group">层级组</param>
    /// <param name="up">层级递增还是递减</param>
    public void SetLayer(Canvas canvas, LayerGroup group, bool up)
    {
        // Stacks relative to earlier assignments: with maxOrder 3, up gives 4, and with minLayer
        // -2, down gives -3. The call below records the new value.
        int value = up ? layerGroup[group].maxOrder + 1 : layerGroup[group].minLayer - 1;
        // After ordering, a raise also subtracts the open game-view count from planeDistance: a
        // canvas at 10 with two open views moves to 8, nearer the shared camera, and each further
        // raise subtracts again.
        SetLayer(canvas, group, value);
        /**
         * UI面板全部共享一个UICamera ; Canvas，渲染模式选择Screen Space Overlay时就不能选择Camera; 若选择的是Screen Space Camera时，则根据画布上的Plane Distance坐标决定与UICamera的距离，所以要选中Canvas，修改Plane Distance=10.
         */
        if (up)
        {
            //同层级窗口界面降低
            canvas.planeDistance -= activeGameViews.Count;

        }
    }

    /// <summary>
    /// 设置物体的层级
    /// </summary>
    /// <param name="render">渲染组件</param>
    /// <param name="group">层级组</param>
    public void SetLayer(Renderer render, LayerGroup group)
    {
        if (null == render)
        {
            return;
        }
        // Sets only the sorting layer; the order and the group's recorded range stay unchanged.
        render.sortingLayerName = group.ToString();
    }

    /// <summary>
    /// 设置3D层级
    /// </summary>
    /// <param name="render"></param>
    /// <param name="group"></param>
    /// <param name="value"></param>
    public void SetLayer(Renderer render, LayerGroup group, int value)
    {
        if (null == render)
        {
            return;
        }
        render.sortingLayerName = group.ToString();
        render.sortingOrder = value;
        layerGroup[group].SetValue(value);
    }

    public void SetLayer(Renderer render, LayerGroup group, bool up)
    {
        int value = up ? layerGroup[group].maxOrder + 1 : layerGroup[group].minLayer - 1;
        SetLayer(render, group, value);
    }
}
