/*
 * Holds two types. IBaseView is the view contract: a prefab root, a view type, open and close, and
 * FindViewRoot, which walks up the parents to the nearest view. BaseView<T> adds one lazily
 * created, disabled singleton per view class, parented under a shared "ViewRoot" object. OpenView
 * loads "prefabs/views/<class name>", caches every descendant by name, then calls the subclass's
 * InitView and the open callback. CloseView tells the layer manager, destroys the prefab copy,
 * stops invokes and coroutines, clears both callbacks and disables the component, so the next
 * OpenView loads the prefab again.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using com.puzzle.minigame.framework.models;

/// <summary>
/// 页面基类
/// 所有的窗口都是IBaseView的子类，IBaseView预留接口，便于添加动态功能
/// </summary>
namespace com.puzzle.minigame.framework.view
{
    public abstract class IBaseView : MonoBehaviour
    {
        /// <summary>
        /// The instantiated prefab; it is non-null exactly while the view is open.
        /// </summary>
        public GameObject ViewRoot { get; protected set; }
        //是否关闭和被打开时候执行函数
        public abstract ViewType View { get; }

        public abstract void OpenView();
        public abstract void CloseView();

        public virtual void OnNotify(ViewType child)
        {
        }

        /// <summary>
        /// 查找当前控件 所在的页面
        /// </summary>
        /// <returns>The view root.</returns>
        /// <param name="node">Node.</param>
        public static IBaseView FindViewRoot(Transform node)
        {
            // Checks the node, then each parent in turn; it returns null once it passes the top of
            // the hierarchy without finding a view.
            if (null == node)
            {
                return null;
            }

            var view = node.GetComponent<IBaseView>();

            if (null == view)
            {
                return FindViewRoot(node.parent);
            }
            else
            {
                return view;
            }
        }
    }
}

/// <summary>
/// 页面基类
/// 所有的窗口都是IBaseView的子类，IBaseView预留接口，便于添加动态功能
/// 页面在窗体打开前统一遍历缓存控件，便于引用
/// 打开和关闭窗体前都设置了指定事件的时候回调
/// </summary>
namespace com.puzzle.minigame.framework.view
{
    /// <summary>
    /// T is the derived class itself, so each view class gets its own static instance, name and
    /// mutex.
    /// </summary>
    public abstract class BaseView<T> : IBaseView where T:BaseView<T>
    {
        //监听是否打开
        private Action _onOpenView;

        //监听是否关闭
        private Action _onCloseView;

        //名称
        private static T m_Instance;

        /// <summary>
        /// The last dot-separated segment of T's full name; for example,
        /// com.puzzle.minigame.views.MainView gives "MainView". It names the view's GameObject, its
        /// prefab path and its mutex.
        /// </summary>
        private static string S_name;

        //进程
        private static System.Threading.Mutex mutex;

        /// <summary>
        /// Maps a node name to every descendant with that name, in depth-first order; it is rebuilt
        /// on each open.
        /// </summary>
        private Dictionary<string, List<Transform>> allChild;

        private ResourceRequest _request;

        protected abstract void InitView();

        /// <summary>
        /// 实例化
        /// </summary>
        public static T instance
        {
            get
            {
                // Checked again inside the lock before creating. Adding the component runs Awake,
                // which may already set the instance; the GetComponent assignment sets it in any
                // case.
                if (BaseView<T>.m_Instance == null)
                {
                    string className = typeof(T).ToString();
                    string[] nameParts = className.Split('.');
                    S_name = nameParts[nameParts.Length - 1];
                    lock (S_name)
                    {
                        if (null == BaseView<T>.m_Instance)
                        {
                            BaseView<T>.m_Instance =
                                 (new GameObject(S_name, new Type[] { typeof(T) })).GetComponent<T>();

                            //寻找挂载目录
                            if (GameObject.Find("ViewRoot") == null)
                            {
                                // The shared parent object is created on first use if the scene
                                // has none.
                                var go = new GameObject();
                                go.name = "ViewRoot";
                            }

                            BaseView<T>.m_Instance.transform.SetParent(GameObject.Find("ViewRoot").transform);

                            // Runs once per created instance, before the component is disabled.
                            BaseView<T>.m_Instance.OnCreateInstance();

                            //默认关闭，等待显示时候激活
                            BaseView<T>.m_Instance.enabled = false;
                        }
                    }

                }

                return BaseView<T>.m_Instance;
            }
        }

        
        
        /// <summary>
        /// 单一表示那么为true
        /// 非状态下为false
        /// 这里使用了进程
        /// 每次调用的instance 是进程ID是否存在 以此进行
        /// </summary>
        /// <returns></returns>
        static bool IsSingle()
        {
            bool single;

            string className = typeof(T).ToString();
            string[] nameParts = className.Split('.');
            S_name = nameParts[nameParts.Length - 1];

            // Creates a named system mutex; single is true only when no mutex with that name
            // existed yet. The handle of an earlier instance is released first.
            if (null != mutex)
                mutex.Dispose();
            // Each call creates a new named system mutex; single is true only when no mutex with
            // this name existed yet.
            mutex = new System.Threading.Mutex(false, S_name, out single);
            return single;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void Awake()
        {
            // The first component claims the instance only if its mutex is new. Any later one
            // removes only itself, not its GameObject.
            if (BaseView<T>.m_Instance == null)
            {
                //检测是否是开启状态 一般不会出现
                if (IsSingle())
                {
                    BaseView<T>.m_Instance = this as T;
                }
            }
            else
            {
                //删除重复实例
                Destroy(this);
            }
        }
        
        
        // 页面被销毁后不会重新创建 instance只创建一次 调用DestroyIm即可销毁页面
        // 所以Json加载的配置文件都可以存上 实列化在创建函数中
        public virtual void OnCreateInstance()
        {
        }

        public virtual void OnDestroyInstance()
        {
        }

        /// <summary>
        /// 打开时必要执行函数
        /// </summary>
        public void OnOpenView(Action action)
        {
            // Replaces any earlier callback; only one open callback is kept.
            this._onOpenView = action;
        }

        /// <summary>
        /// 关闭时候调用函数
        /// </summary>
        public void OnCloseView(Action action)
        {
            this._onCloseView = action;
        }


        public override void OpenView()
        {
            // A second open while already open logs an error and changes nothing.
            if (this.isOpenView)
            {
                DebugTools.LogError("you try open " + View + ",这个页面已经打开了");
                return;
            }

            //开启激活状态
            enabled = true;
            //实例化

            InitPrefab();
            // The prefab must exist before the scan, and InitView runs after it, so the subclass's
            // Find calls see the new nodes.
            RefreshChild();
            InitView();

            if (null != this._onOpenView)
            {
                this._onOpenView();
            }
        }

        /// <summary>
        /// 根据名字刷新子负子节点
        /// </summary>
        private void RefreshChild()
        {
            // A fresh dictionary, so nodes of a previous prefab copy are dropped.
            this.allChild = new Dictionary<string, List<Transform>>();
            SearchNode(ViewRoot.transform);
        }

        /// <summary>
        /// 搜索节点子物体 缓存池子
        /// </summary>
        private void SearchNode(Transform t)
        {
            // Depth-first; the root itself is not cached, only its descendants.
            if (null == t || t.childCount == 0)
            {
                return;
            }

            int childCount = t.childCount;
            for (int i = 0; i < childCount; i++)
            {
                var child = t.GetChild(i);

                if (!this.allChild.ContainsKey(child.name))
                {
                    this.allChild.Add(child.name, new List<Transform>());
                }

                this.allChild[child.name].Add(child.transform);

                SearchNode(child);
            }
        }

        /// <summary>
        /// 根据节点名称查找对应的组件
        /// </summary>
        /// <returns>The find.</returns>
        /// <param name="nodeName">Node name.</param>
        protected List<Transform> Find(string nodeName)
        {
            // An unknown name logs an error and returns null.
            if (this.allChild.ContainsKey(nodeName))
            {
                return this.allChild[nodeName];
            }
            else
            {
                Debug.LogError($"not find child = {nodeName}");
                return null;
            }
        }

        /// <summary>
        /// 根据类型去查找
        /// </summary>
        /// <returns>The find.</returns>
        protected List<TF> Find<TF>()
        {
            // Scans every cached node; the result follows the dictionary's enumeration order.
            List<TF> components = new List<TF>();

            foreach (var item in this.allChild)
            {
                foreach (var child in item.Value)
                {
                    TF ui = child.gameObject.GetComponent<TF>();

                    if (null != ui)
                    {
                        components.Add(ui);
                    }
                }
            }

            return components;
        }

        protected Transform FindFirst(string nodeName)
        {
            // A plain name returns the first node with that name. For "A/B/C", the path "B/C" is
            // tried under the first A. Failing that, each node named C is checked for any ancestor
            // named B, and the first that has one wins.
            string[] nameArr = nodeName.Split('/');
            if (nameArr.Length <= 1)
            {
                return FindFirstByExtractName(nodeName);
            }
            Transform curNode = FindFirstByExtractName(nameArr[0]);
            System.Text.StringBuilder nameChain = new System.Text.StringBuilder();
            for (int i = 1; i < nameArr.Length; i++)
            {
                nameChain.Append(nameArr[i] + "/");
            }
            string sringNames = nameChain.ToString().TrimEnd('/');
            // curNode is null when no node carries the first name; the search by the last name
            // below then decides.
            Transform result = null != curNode ? curNode.Find(sringNames) : null;
            if (null != result)
            {
                return result;
            }
            int index = nameArr.Length - 1;
            // Takes the last segment and moves index to the segment before it.
            var potentialNodes = Find(nameArr[index--]);
            if (null == potentialNodes)
            {
                return null;
            }
            // Stays the first candidate when no candidate has a matching ancestor.
            Transform finalNode = potentialNodes[0];
            foreach (var item in potentialNodes)
            {
                Transform target = item;
                bool isChild = false;
                while ((target = target.parent) != null)
                {
                    if (index < 0) //回溯结束
                    {
                        break;
                    }
                    if (index < 0 || index >= nameArr.Length) //不符合路径
                    {
                        break;
                    }
                    if (target.name == nameArr[index])
                    {
                        index--;
                        isChild = true;
                        finalNode = item;
                        break;
                    }
                }
                if (isChild)
                {
                    break;
                }
            }
            return finalNode;
        }

        /// <summary>
        /// Returns the first cached node with exactly this name, or null when there is none.
        /// </summary>
        private Transform FindFirstByExtractName(string nodeName)
        {
            List<Transform> nodes = Find(nodeName);
            if (nodes == null || nodes.Count == 0)
            {
                return null;
            }
            return nodes[0];
        }

        /// <summary>
        /// 关闭页面
        /// 在关闭页面之前，清除所有的事件 回调。
        /// </summary>
        public override void CloseView()
        {
            // Closing a view that is not open does nothing.
            if (null == ViewRoot)
            {
                return;
            }

            // The layer manager is told about the canvas before the prefab copy is destroyed.
            Canvas canvas = ViewRoot.GetComponentInChildren<Canvas>();
            Model<LayerManager>.Instance.GameViewOnClose(canvas);
            //清除实例
            RemovePrefab();
            CancelInvoke();
            StopAllCoroutines();

            // Both callbacks are cleared: the close callback runs once first. They must be set
            // again before the next open if needed.
            Utils.ClearAllDelegates(ref _onOpenView);

            if (null != this._onCloseView)
            {
                this._onCloseView();
                this._onCloseView = null;
            }

            // The component and its singleton stay alive while disabled; only the prefab copy is
            // gone.
            enabled = false;
        }
        
        /// <summary>
        /// 是否这个页面已经打开
        /// </summary>
        /// <value><c>true</c> if this instance is open view; otherwise, <c>false</c>.</value>
        public bool isOpenView
        {
            get
            {
                return null != ViewRoot;
            }
        }

        /// <summary>
        /// 初始化实例 必须写在OPEN之前
        /// 这里是根据某个名称 例如MainUi 确定名称
        /// </summary>
        private void InitPrefab()
        {
            //加载预制体
            string path = "prefabs/views/" + S_name;
            // Reading asset on the request right away makes the asynchronous load finish at once.
            _request = Resources.LoadAsync(path, typeof(GameObject));
            ViewRoot = Instantiate(_request.asset) as GameObject;
            if (ViewRoot != null)
            {
                // Named "<object name>_ui" and parented under the view's own object, found by its
                // class name.
                ViewRoot.name = this.name + "_ui";
                ViewRoot.gameObject.transform.SetParent(GameObject.Find(S_name).transform);

                Canvas canvas = ViewRoot.GetComponentInChildren<Canvas>();
                Model<LayerManager>.Instance.GameViewOnCreate(canvas);
            }
        }

        private void RemovePrefab()
        {
            // Destroyed immediately, so isOpenView turns false within this call; unused assets are
            // then unloaded.
            DestroyImmediate(ViewRoot);
            _request = null;
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        ///  摧毁对象
        /// </summary>
        private void OnDestroy()
        {
            // Clears the static reference so the next instance access creates a new view; a
            // duplicate destroyed in Awake leaves the live instance in place.
            if (BaseView<T>.m_Instance == this)
            {
                // Clearing the static reference makes the next instance access build a new view; a
                // duplicate destroyed in Awake leaves the live one in place.
                OnDestroyInstance();
                BaseView<T>.m_Instance = null;
            }
        }

        private void OnApplicationQuit()
        {
        }
        
        /// <summary>
        /// 弹出界面
        /// </summary>
        /// <param name="canvas"></param>
        public static void PopView(Canvas canvas)
        {
            // Moves the canvas into the UI layer through the layer manager; the instance overload
            // uses the first Canvas among its children.
            Model < LayerManager>.Instance.SetLayer(canvas, LayerGroup.UILayer, true);
        }

        public void PopView()
        {
            PopView(GetComponentInChildren<Canvas>());
        }
    }
}
