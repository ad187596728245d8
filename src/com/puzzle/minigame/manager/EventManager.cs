/*
 * Keeps a table from ViewType to an Actions record that holds each view's open delegate and the ad
 * hook. InitEventCenter builds the table from the view singletons, then links views into parent
 * and child notification pairs. OpenView looks a view up and opens it, then calls the ad hook when
 * ads are enabled. A separate set of methods drives the single NotificationView: it opens with a
 * close callback and a setup chosen by type, or closes after a delay. StopMiniGameEvent clears the
 * listeners and empties the table; after that, OpenView only logs a warning until InitEventCenter
 * runs again.
 */
using com.puzzle.minigame.bases;
using com.puzzle.minigame.framework.view;
using com.puzzle.minigame.views;
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace com.puzzle.minigame.manager
{
    /// <summary>
    /// ui事件管理
    /// </summary>
    public class EventManager : CSharpSingletion<EventManager>
    {
        Dictionary<ViewType, Actions> _view;//所有界面ui事件
        public class Actions
        {
            readonly IBaseView _view;

            public Action OpenView;
            public Handler AdEvent;
            public IBaseView NotifyChild;
            public List<IBaseView> NotifyParent = new List<IBaseView>();
            public Actions(IBaseView baseView)
            {
                _view = baseView;
                // Binds the view's OpenView method and the AdTools singleton's ad hook at
                // construction; later calls through the record use these bound targets.
                OpenView = _view.OpenView;
                AdEvent = MonoSingleton<AdTools>.instance.AdEnterGameEvent;
            }
            public IBaseView GetView()
            {
                return _view;
            }
            public delegate void Handler(ViewType view);

            public void RemoveAllListener()
            {
                // After this, invoking OpenView or AdEvent on the record throws
                // NullReferenceException. StopMiniGameEvent also removes the record, so
                // EventManager.OpenView never reaches it.
                OpenView = null;
                AdEvent = null;
            }
        }

        /// <summary>
        /// 初始化事件管理
        /// </summary>
        public void InitEventCenter()
        {
            //创建所有界面事件
            _view = new Dictionary<ViewType, Actions>();
            AddEvent(CuttingGame.instance);
            AddEvent(ChooseChapter.instance);
            AddEvent(ChallengeView.instance);
            AddEvent(DailyGiftView.instance);
            AddEvent(DressingView.instance);
            AddEvent(FailView.instance);
            AddEvent(LotteryView.instance);
            AddEvent(MainView.instance);
            AddEvent(RateUsView.instance);
            AddEvent(SaleView.instance);
            AddEvent(SettingView.instance);
            AddEvent(ShopView.instance);
            AddEvent(VictoryView.instance);
            AddEvent(PauseView.instance);
            AddEvent(LoginBonusView.instance);
            AddEvent(DailyChallengeView.instance);
            AddEvent(SubscriptionView.instance);
            // Must follow the registrations above, since SetViewNode looks up both views in the
            // table and throws KeyNotFoundException for one that is not registered.
            InitViewNode();
        }


        /// <summary>
        /// 创建界面通信
        /// </summary>
        void InitViewNode()
        {
            SetViewNode(MainView.instance, DressingView.instance);
            SetViewNode(VictoryView.instance, DressingView.instance);
        }

        /// <summary>
        /// 设置界面通信节点
        /// </summary>
        /// <param name="parent">父节点</param>
        /// <param name="child">子节点</param>
        void SetViewNode(IBaseView parent, IBaseView child)
        {
            // A parent has one child slot, which a later call overwrites, while a child collects
            // every parent; DressingView ends up with MainView and VictoryView.
            _view[parent.View].NotifyChild = child;
            _view[child.View].NotifyParent.Add(parent);
        }

        /// <summary>
        /// 红点通知
        /// </summary>
        /// <param name="eventName">红点名字</param>
        /// <param name="eventVisible">是否显示红点</param>
        public void RedPointNotify(string eventName, bool eventVisible)
        {
            RedPoint redPoint = CSharpSingletion<ScriptObjectTools>.Instance.Get<RedPoint>(eventName);
            redPoint.Visible = eventVisible;
        }

        /// <summary>
        /// 添加事件
        /// </summary>
        /// <typeparam name="T">类名</typeparam>
        /// <param name="instance">界面单例</param>
        void AddEvent<T>(T instance) where T : BaseView<T>
        {
            // The first instance registered for a ViewType wins; a later one with the same View is
            // ignored.
            if (!_view.ContainsKey(instance.View))
            {
                _view.Add(instance.View, new Actions(instance));
            }
        }

        /// <summary>
        /// 停止当前关卡进程,释放内存
        /// </summary>
        public void StopMiniGameEvent()
        {
            // Iterates over a copy, since removing from a Dictionary while enumerating it throws
            // InvalidOperationException.
            foreach (var item in new List<KeyValuePair<ViewType, Actions>>(_view))
            {
                item.Value.RemoveAllListener();
                _view.Remove(item.Key);
            }
        }

        /// <summary>
        /// 打开界面
        /// </summary>
        /// <param name="view">界面类型</param>
        public void OpenView(ViewType view)
        {
            if (_view.ContainsKey(view))
            {
                _view[view].OpenView();
                // The ad hook receives the same ViewType that was just opened.
                if (AdTools.AdEnable)
                    _view[view].AdEvent(view);
            }
            else
                DebugTools.LogWarning("EventManager -> No View registration");
        }

        /// <summary>
        /// 延迟关闭通知
        /// </summary>
        public void CloseNotify(float delayTime = 0.1f)
        {
            Utils.DelayCall(CloseNotifyView, delayTime);
        }

        /// <summary>
        /// 关闭通知
        /// </summary>
        void CloseNotifyView()
        {
            NotificationView.instance.CloseView();
        }

        /// <summary>
        /// 打开通知类型
        /// </summary>
        /// <param name="args">提示界面类型</param>
        /// <param name="argv">界面传递参数</param>
        public void OpenNotify(NotificationOpenArgs args, params object[] argv)
        {
            // The view is opened and given args.OnClose before the setup below; a type with no
            // case here opens it without any setup.
            NotificationView.instance.OpenView();
            NotificationView.instance.OnCloseView(args.OnClose);
            switch (args.type)
            {
                case NotificationViewOpenType.NoCoin:
                    NotificationView.instance.InitNoCoin();
                    break;
                case NotificationViewOpenType.GetCoin:
                    NotificationView.instance.InitGetCoin(args.Coin);
                    break;
                case NotificationViewOpenType.Get3Star:
                    NotificationView.instance.Get3Star();
                    break;
                case NotificationViewOpenType.WinPop:        //弹出
                    // WinPop receives the whole argv array; a null or empty one only logs a
                    // warning.
                    if (argv != null && argv.Length > 0)
                    {
                        NotificationView.instance.WinPop(argv);
                    }
                    else
                    {
                        DebugTools.LogWarning("argv error");
                    }
                    break;
                case NotificationViewOpenType.OverSliceCount:
                    NotificationView.instance.OpenCutCountDownNotice();
                    break;
                case NotificationViewOpenType.BonusNotice:
                    // Expects at least one argument, with argv[0] a boxed int that the cast
                    // unboxes.
                    NotificationView.instance.OpenBonusNotice((int)argv[0]);
                    break;
                case NotificationViewOpenType.VipGiftGoldPop:
                    NotificationView.instance.VipGiftGoldPop();
                    break;
            }
        }

        public void ShowAdBreak()
        {
            var adGo = MonoSingleton<PoolManager>.instance.LoadPrefab<GameObject>("Ad/AdBreak");
            // A missing prefab skips the break entirely. Otherwise a clone is shown and then
            // destroyed after the configured AdBreakTime, through Loom's delayed main-thread call.
            if (null != adGo)
            {
                adGo = UnityEngine.Object.Instantiate(adGo);
                adGo.gameObject.SetActive(true);
                Loom.QueueOnMainThreadDelayCall(() =>
                {
                    UnityEngine.Object.Destroy(adGo);
                }, ConfigSettings.Configs.instance.adSetting.AdBreakTime);
            }
        }
    }
}
