/*
 * Starts the app. Start loads the config and the version, then InitGame brings up the managers in
 * order while updating the loading text. Purchase setup starts only after the subscription data
 * has loaded. Its callback starts a VIP poll every 5 s, the Firebase sync and the loading
 * coroutine. That coroutine loads chapters, challenges and user data, removes the loading view,
 * starts the music, sets GameReady and opens the main view. Focus and pause are forwarded once the
 * matching parts exist.
 */
using System.Collections;
using com.puzzle.minigame.bases;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.framework.view;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.model;
using com.puzzle.minigame.Models;
using com.puzzle.minigame.tools;
using com.puzzle.minigame.views;
using ConfigSettings;
using ChapterConfig;
using UnityEngine;

/// <summary>
/// 新框架的逻辑起点
/// </summary>
namespace com.puzzle.minigame
{
    public class Root : MonoBehaviour
    {
        /// <summary>
        /// Becomes true only at the end of StartLoading; the pause handler and a repeated purchase
        /// callback both check it.
        /// </summary>
        public static bool GameReady = false;

        private FireBaseSync _sync;
        
        /// <summary>
        /// Filled from the daily history by StatisticsOpenAppTimesToday after loading.
        /// </summary>
        public static int EnterAppTodayTimes { get; set; }
        public static int DayLapseFirstEnter { get; set; }
        public static bool IsUnlock { get; set; }

        /// <summary>
        /// Gives one free lottery and one god lottery.
        /// </summary>
        public static void OnFirstEnterApp()
        {
            Model<VictoryViewData>.Instance.FreeLotteryTimes = 1;
            Model<VictoryViewData>.Instance.GodLotteryTimes = 1;
        }

        void Start()
        {
            Configs.InitConfig();

            // The version arrives through a callback; InitGame does not wait for it.
            CSVTools.ReadText(Application.streamingAssetsPath + "/runtimeConfig/version.txt", version =>
            {
                Configs.instance.CatVersion = version;
            });
            
            InitGame();
            
        }


        /// <summary>
        /// 统一初始化各个模块
        /// </summary>
        private void InitGame()
        {
            // 关闭多点触控 保证页面单点 避免骰子弹框出现bug
            Input.multiTouchEnabled = false;

            Model<LayerManager>.Instance.Init();
            
            LoadingView.UpdateLoadingText("StartLoading...");

            //init pool
            MonoSingleton<PoolManager>.instance.PoolInit();
            LoadingView.UpdateLoadingText("Pool Initialization");

            //init audio
            MonoSingleton<AudioManager>.instance.InitAudio();
            LoadingView.UpdateLoadingText("Audio Initialization");
            
            //init eventCenter
            CSharpSingletion<EventManager>.Instance.InitEventCenter();
            LoadingView.UpdateLoadingText("Event Initialization");

            // init language
            MonoSingleton<LanguageManager>.instance.AwakeLanguage();
            LoadingView.UpdateLoadingText("Language Initialization");

            MonoSingleton<AdTools>.instance.InitTools();
            MonoSingleton<StatisticsTools>.instance.InitTools();

            // The handler is subscribed before InitPurchase, so a callback raised during
            // initialisation is not missed.
            Model<SubscriptionData>.Instance.LoadData(() =>
            {
                CSharpSingletion<SubscriptionSystem>.Instance.PurchaseInitCallback += OnSubscriptionInitOver;
                CSharpSingletion<SubscriptionSystem>.Instance.InitPurchase();
            });
        }
        
        /// <summary>
        /// 等待购买体系加载完毕 开启计时协程函数
        /// 本函数会重复调用
        /// </summary>
        public void OnSubscriptionInitOver()
        {
            // The first handled call unsubscribes; this guard covers any call made after loading
            // has finished.
            if (GameReady)
            {
                return;
            }
            Debug.Log("Purchase callback");
            CSharpSingletion<SubscriptionSystem>.Instance.PurchaseInitCallback -= OnSubscriptionInitOver;
            StartCoroutine(SyncVip());

            // Reuses an existing FireBaseSync on this object instead of adding a second one.
            // Unity's == also takes the editor's placeholder for a missing component as null.
            _sync = GetComponent<FireBaseSync>();
            if (null == _sync)
                _sync = gameObject.AddComponent<FireBaseSync>();
            _sync.Init();
            
            // Loading starts only after purchase setup has reported back.
            StartCoroutine(StartLoading());
        }
        
        IEnumerator SyncVip()
        {
            // If the store says not VIP while local data says VIP, a cancel is reported first; the
            // state is then written as weekly. The coroutine starts a new copy of itself every 5 s
            // for the life of this object.
            bool vip = CSharpSingletion<SubscriptionSystem>.Instance.CheckVip();
            if (!vip && Model<MyUserData>.Instance.IsVip)
            {
                MonoSingleton<StatisticsTools>.instance.OnCancel();
            }
            Model<MyUserData>.Instance.ChangeVipState(vip, E_vipType.weekly);

            yield return new WaitForSeconds(5);
            StartCoroutine(SyncVip());
        }

        IEnumerator StartLoading()
        {
            //start loading chapter info
            yield return MonoSingleton<ChapterDataTools>.instance.Load();
            // Chapters, then challenges, then user data load one after another.
            yield return MonoSingleton<ChapterDataTools>.instance.LoadChallenge();
            //init user data
            //这里的加载还需要协程
            yield return UserDataInit();
            
            // The loading view is removed only after all data has loaded.
            LoadingView.DestroyLoadingView();
            
            Model<MyUserData>.Instance.CheckItemsVisible();

            Adaptation.StartApaptation();

            MonoSingleton<StatisticsTools>.instance.OnOpenApp(MonoSingleton<CSVTools>.instance.FirstEnterApp);
            
            if (MonoSingleton<CameraManager>.instance)
            {
            }

            MonoSingleton<AudioManager>.instance.UpdateBgmState("Bgm_Main");
            MonoSingleton<AudioManager>.instance.PlayEffectMusicLoop("Sfx_beach");

            // 等其他组件读取完毕 根据数据再启动主页渲染  不然会导致主页按钮出现的单帧都不一致
            GameReady = true;

            // The launch flag is set before the main view opens, so that view can see it on open.
            BaseView<MainView>.instance.IsLaunch = true;
            CSharpSingletion<EventManager>.Instance.OpenView(ViewType.MainView);

            StatisticsOpenAppTimesToday();
        }

        private void StatisticsOpenAppTimesToday()
        {
            // If the history returns null, both counters keep their earlier values.
            var key = "FirstEnterToday";
            var info = DailyGift.DailyTools.UpdateHistory(key);
            if (info != null)
            {
                EnterAppTodayTimes = info.GetTodayTimes;
                DayLapseFirstEnter = info.GetDayLapse();
            }
        }

        IEnumerator UserDataInit()
        {
            // The main view is refreshed only after the CSV user data has loaded.
            yield return MonoSingleton<CSVTools>.instance.LoadData();
            BaseView<MainView>.instance.UpdateShownInfos();
        }

        private void OnApplicationFocus(bool focus)
        {
            // Focus is forwarded only once the sync component exists, which is after purchase
            // setup.
            if (focus && null != _sync)
            {
                _sync.OnFocus();
            }
        }

        void OnApplicationPause(bool pause)
        {
            if (!GameReady)
            {
                return;
            }
            if (!pause)
            {
                // On resume a VIPBack of -1 skips the prompt. A pause caused by a VIP push or a
                // purchase clears both flags without a prompt; otherwise a non-VIP user gets the
                // subscription view. AdTools is told about each pause and resume after loading.
                var vipTime = Configs.instance.gameSetting.VIPBack;
                if (vipTime != -1)
                {
                    if (MonoSingleton<AdTools>.instance.PauseFromAdVipPush || MonoSingleton<AdTools>.instance.PauseFromPurchase)
                    {
                        MonoSingleton<AdTools>.instance.PauseFromAdVipPush = false;
                        MonoSingleton<AdTools>.instance.PauseFromPurchase = false;
                    }
                    else if (!Model<MyUserData>.Instance.IsVip)
                    {
                        CSharpSingletion<EventManager>.Instance.OpenView(ViewType.SubscriptionView);
                    }
                }
                
            }
            MonoSingleton<AdTools>.instance.OnAppPause(pause);
        }

        private void Update()
        {
        }
    }
}
