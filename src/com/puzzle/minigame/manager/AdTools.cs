/*
 * Decides when and which ads to load and show for the game, on top of an AdController component
 * that does the actual loading and display. InitTools starts a coroutine that waits for CSV data
 * and for the controller, builds a pool list and an ADPlayInfo for each ad type, and loads the
 * interstitial and rewarded units from the JSON ad config. Controller messages then drive the
 * pool: READY adds a unit, CLOSED and reloads remove it, and ERROR retries after a delay. Game
 * views call AdEnterGameEvent or the On* hooks, which go through ShowAD: a unit is taken from the
 * pool, checked by CanShow against removal flags, cooldowns and free levels, and handed to
 * SuccessShowAd. ADPlayInfo keeps show and load timestamps for each type, plus one static list of
 * ads shown but not yet closed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Bindings;
using System;
using com.puzzle.minigame.framework.models;

namespace com.puzzle.minigame.manager
{
    /// <summary>
    /// Singleton that holds the pools and timers. The show paths read adPools and _adPlayInfo
    /// directly, so they need InitLoad to have created both dictionaries first.
    /// </summary>
    public class AdTools : com.puzzle.minigame.bases.MonoSingleton<AdTools>
    {
        /// <summary>
        /// Decides whether a victory or a failure should trigger an interstitial. The caller owns
        /// the counter passed by ref, and the rule may advance or reset it.
        /// </summary>
        public interface IADPlayRule
        {
            bool OnVictory(AdType adType, ref int ruleCheckTimes);

            bool OnFail(AdType adType, ref int ruleCheckTimes);
        }

        public class ADPlayRule : IADPlayRule
        {
            /// <summary>
            /// Counts calls in ruleCheckTimes and returns true on every checkTimes-th call,
            /// resetting the counter at that point. Non-interstitial types return false without
            /// counting. The threshold comes from adSetting by 1-based level: below 10, 10 to 20
            /// inclusive, or above 20. Example: a level 12 victory with
            /// Victory_ShowInter_Stage_10_20 = 3 gives false, false, then true, with the counter
            /// back at 0. A threshold of 0 or less never fires, although the counter still grows.
            /// </summary>
            static bool ShowInterLogicCheck(GameEvent eventType, AdType adType, ref int ruleCheckTimes)
            {
                if (AdType.INTERSTITIAL != adType)
                {
                    return false;
                }
                bool result = false;
                // UserNowChapterIndex is zero-based, so index 9 is level 10 and falls into the
                // 10_20 tier.
                int curLevel = com.puzzle.minigame.framework.models.Model<com.puzzle.minigame.model.MyUserData>.Instance.UserNowChapterIndex + 1;

                int checkTimes = 0;
                if (GameEvent.Victory == eventType)
                {
                    if (curLevel < 10)
                    {
                        checkTimes = ConfigSettings.Configs.instance.adSetting.Victory_ShowInter_Stage_0_10;
                    }
                    else if (curLevel <= 20)
                    {
                        checkTimes = ConfigSettings.Configs.instance.adSetting.Victory_ShowInter_Stage_10_20;
                    }
                    else
                    {
                        checkTimes = ConfigSettings.Configs.instance.adSetting.Victory_ShowInter_Stage_20_Infinity;
                    }
                }
                else if (GameEvent.Reset == eventType)
                {
                    if (curLevel < 10)
                    {
                        checkTimes = ConfigSettings.Configs.instance.adSetting.Fail_ShowInter_Stage_0_10;
                    }
                    else if (curLevel <= 20)
                    {
                        checkTimes = ConfigSettings.Configs.instance.adSetting.Fail_ShowInter_Stage_10_20;
                    }
                    else
                    {
                        checkTimes = ConfigSettings.Configs.instance.adSetting.Fail_ShowInter_Stage_20_Infinity;
                    }
                }

                ruleCheckTimes += 1;
                if (checkTimes <= 0)
                {
                    return false;
                }
                result = ruleCheckTimes >= checkTimes;
                if (!result)
                {
                    return false;
                }
                ruleCheckTimes = 0;
                return result;
            }

            public bool OnFail(AdType adType, ref int ruleCheckTimes)
            {
                return ShowInterLogicCheck(GameEvent.Reset, adType, ref ruleCheckTimes);
            }

            public bool OnVictory(AdType adType, ref int ruleCheckTimes)
            {
                return ShowInterLogicCheck(GameEvent.Victory, adType, ref ruleCheckTimes);
            }
        }
        /// <summary>
        /// One shared rule instance. The victory and fail counters below are passed to it by ref,
        /// so each event type keeps its own count.
        /// </summary>
        IADPlayRule adRule = new ADPlayRule();

        /// <summary>
        /// False until the singleton exists, has an AdController, and that controller reports
        /// ready. CanShow checks it, so every ShowAD call fails while it is false.
        /// </summary>
        public static bool AdEnable
        {
            get
            {
                return null != instance && null != instance._adController && instance._adController.IsAdControllerReady();
            }
        }

        /// <summary>
        /// Pause From Ad
        /// </summary>
        public bool PauseFromAd = false;
        /// <summary>
        /// SuccessShowAd sets these when an interstitial or rewarded ad opens. OnAppPause uses them
        /// to recognise a resume that returns from an ad or purchase and skip the back
        /// interstitial. OnAppPause clears PauseFromAd and PauseFromPurchase but not
        /// PauseFromAdVipPush.
        /// </summary>
        public bool PauseFromAdVipPush = false;
        public bool PauseFromPurchase = false;

        /// <summary>
        /// Either assigned in the inspector or added to this GameObject by InitLoad. It raises
        /// OnAdMessageEvent for each ad state change.
        /// </summary>
        [SerializeField] AdController _adController;
        int curWinNumber;
       

        int fallTimeStamp;

        /// <summary>
        /// Returns the time since the last show of that type, in Utils.GetNowTimeStamp units.
        /// Returns 0 when ads are not enabled or the type has no entry.
        /// </summary>
        public float GetLastADShowTimeYet(AdType type)
        {
            if (!AdEnable)
            {
                return 0;
            }
            if (_adPlayInfo.ContainsKey(type))
            {
                return _adPlayInfo[type].getLastShowTimeYet;
            }
            return 0;
        }

        private bool _isFocusFromAd;
        protected override void Init()
        {
        }

        protected override void DisInit()
        {
        }

        /// <summary>
        /// Entry point for setup. It queues InitLoad onto the main thread through Loom and runs the
        /// coroutine on Loom's component rather than on this one.
        /// </summary>
        public void InitTools()
        {
            Loom.QueueOnMainThreadDelayCall(() =>
            {
                Loom.Current.StartCoroutine(InitLoad());

            });
        }
        bool firstTimeEnterMainView = true;
        /// <summary>
        /// Both waits poll every frame with no timeout, so nothing loads if CSV data or the
        /// controller never become ready.
        /// </summary>
        IEnumerator InitLoad()
        {
            bool init = true;
            if (init)
            {
                yield return new WaitUntil(() =>
                {
                    return com.puzzle.minigame.tools.CSVTools.IsReady;
                });
                if (null == _adController)
                {
                    _adController = this.gameObject.AddComponent<AdController>();
                }

                // After this subscription, every change to the pool comes through this handler.
                _adController.OnAdMessageEvent += DoAdMessageEvent;

                //Init pools;
                adPools = new Dictionary<AdType, List<AdUnit>>();
                // Each AdType gets a list up front, so TryAddIntoPool and TryRemovePool can index
                // the pool by ad.AdType directly.
                adPools.Add(AdType.BANNER, new List<AdUnit>());
                adPools.Add(AdType.INTERSTITIAL, new List<AdUnit>());
                adPools.Add(AdType.NATIVE, new List<AdUnit>());
                adPools.Add(AdType.REWARDVIDEO, new List<AdUnit>());
                adPools.Add(AdType.UNKNOWN, new List<AdUnit>());

                _adPlayInfo = new Dictionary<AdType, ADPlayInfo>();
                // Likewise, CanShow, SuccessShowAd and the reload paths index _adPlayInfo by type
                // without adding entries.
                _adPlayInfo.Add(AdType.BANNER, new ADPlayInfo(AdType.BANNER));
                _adPlayInfo.Add(AdType.INTERSTITIAL, new ADPlayInfo(AdType.INTERSTITIAL));
                _adPlayInfo.Add(AdType.NATIVE, new ADPlayInfo(AdType.NATIVE));
                _adPlayInfo.Add(AdType.REWARDVIDEO, new ADPlayInfo(AdType.REWARDVIDEO));
                _adPlayInfo.Add(AdType.UNKNOWN, new ADPlayInfo(AdType.UNKNOWN));
                // Loading waits until the controller is both ready and reports a successful init.
                yield return new WaitUntil(() =>
                {
                    return _adController.IsAdControllerReady() && _adController.IsInitSuccessfull();
                });
                LoadAllAd(AdType.INTERSTITIAL);
                LoadAllAd(AdType.REWARDVIDEO);
            }
            else
            {
                yield return null;
            }

        }

        private void LoadAllAd(AdType adType)
        {
            try
            {
                // Only the first network's units are used, and only interstitial and rewarded
                // units are loaded. Any exception, such as missing config, is logged and nothing
                // loads.
                List<AdUnit> adUnits = com.puzzle.minigame.tools.AdConfigLoaderByJson.adConfig.ads[0].units;
                foreach (var adUnit in adUnits)
                {
                    // Each matching unit gets one load call by name. The later READY message is
                    // what puts it into the pool. Other types in the config are ignored even when
                    // requested.
                    if (adUnit.AdType == adType)
                    {
                        switch (adUnit.AdType)
                        {
                            case AdType.INTERSTITIAL:
                                _adController.LoadInterstitial(adUnit.name);
                                break;
                            case AdType.REWARDVIDEO:
                                _adController.LoadRewardedVideo(adUnit.name);
                                break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                DebugTools.LogError("[AdTools] no ads loaded: " + e);
            }
        }

        bool initBanner = false;
        /// <summary>
        /// Shows the banner at most once while this instance lives. The flag is set before the
        /// lookup, so a banner unit missing from config is not looked for again. It picks the first
        /// network that has any units. The banner goes straight to the controller without CanShow,
        /// so the cooldown and free-level checks do not apply here.
        /// </summary>
        private void InitBanner()
        {
            if (IsAdRemoved)
            {
                return;
            }
            if (initBanner)
            {
                return;
            }
            initBanner = true;
            AdNetwork adNetwork = com.puzzle.minigame.tools.AdConfigLoaderByJson.adConfig.ads.FirstOrDefault(x => x.units.Count > 0);
            AdUnit banner = adNetwork.units.FirstOrDefault(x => x.AdType == AdType.BANNER);
            if (banner != null)
            {
                _adController.ShowBanner(banner.name);
            }
        }

        /// <summary>
        /// Removes only the first banner unit of ads[0], and does nothing when ads are not enabled.
        /// </summary>
        public void RemoveBanner()
        {
            if(!AdEnable)
            {
                return;
            }
            AdUnit banner = com.puzzle.minigame.tools.AdConfigLoaderByJson.adConfig.ads[0].units.FirstOrDefault(x => x.AdType == AdType.BANNER);
            if (banner != null)
            {
                _adController.RemoveBanner(banner.name);
            }
        }

        /// <summary>
        /// Counters for each event's interstitials. adRule advances and resets them through ref
        /// parameters.
        /// </summary>
        int Fail_PlayInter_Times = 0;
        int Victory_PlayInter_Times = 0;
        #region AD Pool
        //Record all unity ad by it's state;
        Dictionary<AdType, List<AdUnit>> adPools;
        #region Pool
        /// <summary>
        /// An empty name means any pooled unit of the type.
        /// </summary>
        AdUnit GetAvaliableAD(AdType type)
        {
            return GetAvaliableAD(type, string.Empty);
        }

        /// <summary>
        /// With an empty name, it drops null entries and returns the last unit in the list. With a
        /// name, it returns the first unit whose name matches. A type missing from the dictionary
        /// gets an empty list. An empty list returns null at once without reloading. A non-empty
        /// list with no match starts TryReloadAD for that name before returning null. Example: pool
        /// [A, B] with name "" gives B; name "C" may start a load of C and returns null.
        /// </summary>
        AdUnit GetAvaliableAD(AdType type, string findName)
        {
            string count = findName;
            if (count == string.Empty)
            {
                count = "Find All";
            }
            if (!adPools.ContainsKey(type))
            {
                adPools.Add(type, new List<AdUnit>());
            }


            if (adPools[type].Count == 0)
            {
                return null;
            }
            AdUnit result = null;
            if (findName == string.Empty)
            {
                adPools[type] = Utils.RemoveNull(adPools[type]);
                foreach (AdUnit unityAD in adPools[type])
                {
                    // The loop keeps overwriting result, so the last unit wins.
                    result = unityAD;
                }
            }
            else
            {
                result = adPools[type].FirstOrDefault(x => x.name == findName);
            }

            if (result == null)
            {
                TryReloadAD(type, findName);
                return null;
            }

            return result;
        }

        /// <summary>
        /// Adds a unit only once. The check uses List.Contains, so duplicates are judged by
        /// AdUnit's equality.
        /// </summary>
        private void TryAddIntoPool(AdUnit ad)
        {
            if (!adPools[ad.AdType].Contains(ad))
            {
                adPools[ad.AdType].Add(ad);
            }
        }
        /// <summary>
        /// Removes every unit with that name, so entries sharing a name leave the pool together.
        /// </summary>
        private void TryRemovePool(AdType type, string adName)
        {
            adPools[type].RemoveAll(x => x.name == adName);
        }
        /// <summary>
        /// Try reload after ad show;
        /// </summary>
        /// <param name="unityADInfo"></param>
        private void TryReloadAD(AdUnit unityADInfo)
        {
            // HasReady means no new load was issued, usually because the controller still holds a
            // loaded ad under that name, so the unit just dropped from the pool is put back. After
            // a new load, the unit stays out until its READY message adds it again.
            if (TryReloadAD(unityADInfo.AdType, unityADInfo.name) == TryLoadResult.HasReady)
            {
                TryAddIntoPool(unityADInfo);
            }
        }
        /// <summary>
        /// LoadLimit: load spacing blocked the call. HasReady: no new load was issued. Success: a
        /// named load was started and its time recorded.
        /// </summary>
        enum TryLoadResult
        {
            LoadLimit,
            HasReady,
            Success
        }
        /// <summary>
        /// Then loads only if MinLoadTimeDelay has passed since the last recorded load for this
        /// type. For interstitial and rewarded types, a named unit is loaded only when the
        /// controller does not already report it ready. An empty name loads every configured unit
        /// of the type, but it is reported as HasReady and does not stamp the load time. Other
        /// types do nothing beyond the removal.
        /// </summary>
        private TryLoadResult TryReloadAD(AdType type, string adName)
        {
            //先从池子里将ad移除
            TryRemovePool(type, adName);

            if (!_adPlayInfo[type].CanLoad())
            {
                return TryLoadResult.LoadLimit;
            }
            bool result = false;
            switch (type)
            {
                case AdType.INTERSTITIAL:
                    if (adName == string.Empty)
                    {
                        LoadAllAd(type);
                    }
                    else
                    {
                        if (!_adController.IsInterstitialReady(adName))
                        {
                            _adController.LoadInterstitial(adName);
                            result = true;
                        }
                    }
                    break;
                case AdType.REWARDVIDEO:
                    if (adName == string.Empty)
                    {
                        LoadAllAd(type);
                    }
                    else
                    {
                        if (!_adController.IsRewardedVideoReady(adName))
                        {
                            _adController.LoadRewardedVideo(adName);
                            result = true;
                        }
                    }
                    break;
            }
            // Only named loads advance _lastLoadTimeStamp, which CanLoad uses to space out later
            // loads.
            if (result)
            {
                _adPlayInfo[type].OnLoad();
            }
            else
            {
                return TryLoadResult.HasReady;
            }
            return TryLoadResult.Success;
        }
        #endregion
        #endregion

        #region Event

        AdController.AdInteractionEventArgs currentAdArgs;
        /// <summary>
        /// Started by name from the ERROR case. It waits ReloadTimeWhenLoadFail seconds, in Unity's
        /// scaled time, then retries through the reload that updates the pool.
        /// </summary>
        IEnumerator ReloadWhenError(AdUnit ad)
        {
            yield return new WaitForSeconds(ConfigSettings.Configs.instance.adSetting.ReloadTimeWhenLoadFail);
            TryReloadAD(ad);
        }
        /// <summary>
        /// Single handler for controller messages, and the only place where units enter the pool
        /// (on READY). SHOWN and OPENED change no state here, because pause flags and show
        /// timestamps were already set in SuccessShowAd.
        /// </summary>
        private void DoAdMessageEvent(object sender, AdController.MessageCallBackEventArgs e)
        {
            switch (e.message.action)
            {
                // When a rewarded unit becomes ready, RewardButton is also woken, queued onto the
                // main thread through Loom.
                case AdAction.READY:
                    TryAddIntoPool(e.message.adUnit);
                    if (e.message.adUnit.AdType == AdType.REWARDVIDEO)
                    {
                        Loom.QueueOnMainThreadDelayCall(RewardButton.WakeUp);
                    }
                    NewEventManager.OnADReady();
                    break;
                case AdAction.SHOWN:
                    DebugTools.LogError("[AdTools] Shown n n n n n n n...");
                    break;
                case AdAction.OPENED:
                    break;
                // Order matters here. The unit leaves CurShownAd and the pool at once.
                // Utils.DelayCall runs OnCloseAd after 0.1 and the reload after 1, so a rewarded
                // close sets the interstitial cooldown before the reload happens.
                case AdAction.CLOSED:
                    AdUnit adUnit = e.message.adUnit;
                    if (adUnit == null)
                    {
                        Debug.LogError("[AdTools]Null==AdUnit");
                        return;
                    }
                    _adPlayInfo[adUnit.AdType].OnClose(adUnit);
                    TryRemovePool(adUnit.AdType, adUnit.name);
                    Utils.DelayCall(() =>
                    {
                        TryReloadAD(adUnit);
                    }, 1);
                    Utils.DelayCall(() =>
                    {
                        OnCloseAd(adUnit);
                    }, .1f);
                    // Closing an interstitial while the cutting game is in the Fail state restarts
                    // it through RestartFunction(false) on the main thread.
                    if (adUnit.AdType == AdType.INTERSTITIAL && Model<com.puzzle.minigame.model.CuttingGameData>.Instance.PlayState == PlayState.Fail)
                    {
                        Loom.QueueOnMainThreadDelayCall(() =>
                        {
                            com.puzzle.minigame.framework.view.BaseView<com.puzzle.minigame.views.CuttingGame>.instance.RestartFunction(false);
                        });
                    }
                    NewEventManager.OnCloseAD();
                    break;
                case AdAction.ERROR:
                    // The string form of StartCoroutine is used, which passes the single AdUnit
                    // argument to ReloadWhenError.
                    StartCoroutine("ReloadWhenError", e.message.adUnit);
                    NewEventManager.OnADError();
                    break;
                case AdAction.REWARDED:
                    // Runs the callback stored by the last successful ShowRewardAd, queued onto
                    // the main thread. It stays stored until a later ShowRewardAd replaces it.
                    if (curRewardCallBack != null)
                    {
                        Loom.QueueOnMainThreadDelayCall(curRewardCallBack);
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// After a rewarded ad closes, interstitials must wait a further ShowInterAfterReward,
        /// counted from now, through SetTimeLimit.
        /// </summary>
        void OnCloseAd(AdUnit ad)
        {
            if (ad.AdType == AdType.REWARDVIDEO)
            {
                int showInterDelay = ConfigSettings.Configs.instance.adSetting.ShowInterAfterReward;
                _adPlayInfo[AdType.INTERSTITIAL].SetTimeLimit(showInterDelay);
            }

        }
        #endregion

        /// <summary>
        /// Always false, so this term in CanShow never blocks a show.
        /// </summary>
        bool IsBuyItem
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Any one of remove-ads, VIP or unlocked user turns off banner, interstitial and native
        /// ads. CanShow still lets rewarded video through.
        /// </summary>
        bool IsAdRemoved
        {
            get
            {
                return Model<com.puzzle.minigame.model.MyUserData>.Instance.IsRemoveAD
                    || Model<com.puzzle.minigame.model.MyUserData>.Instance.IsVip
                    || Model<com.puzzle.minigame.model.MyUserData>.Instance.IsUnlockUser
                    ;
            }
        }

        /// <summary>
        /// Checks, in order: ads enabled, non-null unit, removal flags, then the type's cooldown
        /// (IsEndCd), free level (FreeAdLevel) and controller readiness. If the controller no
        /// longer reports a unit ready, it goes through TryReloadAD, which drops it from the pool.
        /// Native units pass with only the first three checks, and UNKNOWN never passes. IsEndCd
        /// clears a passed cooldown, so calling this has side effects.
        /// </summary>
        private bool CanShow(AdUnit unityAD)
        {
            if (!AdEnable)
            {
                return false;
            }
            if (unityAD == null)
            {
                return false;
            }
            if ((IsAdRemoved && unityAD.AdType != AdType.REWARDVIDEO) || IsBuyItem)
            {
                return false;
            }
            switch (unityAD.AdType)
            {
                case AdType.BANNER:
                    if (!_adPlayInfo[AdType.BANNER].IsEndCd())
                    {
                        return false;
                    }
                    if (_adPlayInfo[AdType.BANNER].FreeAdLevel())
                    {
                        return false;
                    }
                    break;
                case AdType.INTERSTITIAL:
                    if (!_adPlayInfo[AdType.INTERSTITIAL].IsEndCd())
                    {
                        return false;
                    }
                    if (_adPlayInfo[AdType.INTERSTITIAL].FreeAdLevel())
                    {
                        return false;
                    }
                    if (!_adController.IsInterstitialReady(unityAD.name))
                    {
                        TryReloadAD(unityAD);
                        return false;
                    }
                    break;
                case AdType.NATIVE:
                    break;
                case AdType.REWARDVIDEO:
                    if (!_adPlayInfo[AdType.REWARDVIDEO].IsEndCd())
                    {
                        return false;
                    }
                    if (_adPlayInfo[AdType.REWARDVIDEO].FreeAdLevel())
                    {
                        return false;
                    }
                    if (!_adController.IsRewardedVideoReady(unityAD.name))
                    {
                        TryReloadAD(unityAD);
                        return false;
                    }
                    break;
                case AdType.UNKNOWN:
                    return false;
            }
            return true;
        }

        #region AD Play Down
        /// <summary>
        /// One ADPlayInfo per AdType, created in InitLoad.
        /// </summary>
        Dictionary<AdType, ADPlayInfo> _adPlayInfo;
        /// <summary>
        /// Keeps show and load timing for each type. Timestamps start at 0, so before the first
        /// show or load, each elapsed-time check sees the whole current timestamp.
        /// </summary>
        public class ADPlayInfo
        {
            /// <summary>
            /// Static, so the ADPlayInfo of every type shares this one list.
            /// </summary>
            static public List<AdUnit> CurShownAd { get; private set; }
            readonly AdType _adType;
            int _lastShowTimeStamp = 0;
            int _lastLoadTimeStamp = 0;
            public ADPlayInfo(AdType adType)
            {
                _adType = adType;
            }
            static ADPlayInfo()
            {
                CurShownAd = new List<AdUnit>();
            }

            /// <summary>
            /// Measures time since the last show recorded by OnPlay; before any show it counts from
            /// zero.
            /// </summary>
            public int getLastShowTimeYet
            {
                get
                {
                    return Utils.GetNowTimeStamp() - _lastShowTimeStamp;
                }
            }
            /// <summary>
            /// Called from SuccessShowAd after the controller call. The show timestamp drives
            /// IsEndCd, SetTimeLimit and getLastShowTimeYet.
            /// </summary>
            public void OnPlay(AdUnit lastPlay)
            {
                _lastShowTimeStamp = Utils.GetNowTimeStamp();
                CurShownAd.Add(lastPlay);
            }

            public void OnClose(AdUnit lastClose)
            {
                // Ignores null and units not in the list. List.Remove takes out one entry, so an
                // ad played twice needs two closes to leave the list.
                if (lastClose == null)
                {
                    return;
                }
                if (CurShownAd != null
                    && CurShownAd.Contains(lastClose))
                {
                    CurShownAd.Remove(lastClose);
                }
            }
            /// <summary>
            /// Only TryReloadAD calls this, after a named load.
            /// </summary>
            public void OnLoad()
            {
                _lastLoadTimeStamp = Utils.GetNowTimeStamp();
            }

            /// <summary>
            /// 0 means unset. IsEndCd then fills it from config for interstitials, and SetTimeLimit
            /// stores an extended value.
            /// </summary>
            int _timeLimitFromLastPlay = 0;

            /// <summary>
            /// Stores the limit measured from the last show rather than from now, so IsEndCd's
            /// elapsed-since-show test waits timeLimit from this call. Example: with the last show
            /// at 100, a call at 160 with 30 stores 90. IsEndCd then passes once now minus 100
            /// exceeds 90, that is after 190.
            /// </summary>
            public void SetTimeLimit(int timeLimit)
            {
                DebugTools.LogError("[AdTools]set time limit"+ timeLimit);
                int now = Utils.GetNowTimeStamp();
                int adPlayTimeGap = now - _lastShowTimeStamp;
                _timeLimitFromLastPlay = timeLimit + adPlayTimeGap;
                UnityEngine.Debug.LogFormat("timeLimitFromLastPlay {0},lastShowTimeStamp {1}", _timeLimitFromLastPlay, _lastShowTimeStamp);

            }
            /// <summary>
            /// Passes only when the time since the last show is strictly greater than the limit. On
            /// passing it clears the limit, so the next check reloads it and any extended
            /// SetTimeLimit value is used once. Interstitials with no limit set take
            /// InterstitialShowTimeLimit. Other types keep 0, so they only need some time to have
            /// passed since the last show. Example: limit 30 and last show at 100 gives false at
            /// 130 and true at 131.
            /// </summary>
            public bool IsEndCd()
            {
                int escapeTime = Mathf.Max(0, Utils.GetNowTimeStamp() - _lastShowTimeStamp);
                if (_timeLimitFromLastPlay == 0)
                {
                    switch (_adType)
                    {
                        case AdType.INTERSTITIAL:
                            _timeLimitFromLastPlay = ConfigSettings.Configs.instance.adSetting.InterstitialShowTimeLimit;
                            break;
                        case AdType.BANNER:
                            break;
                        case AdType.REWARDVIDEO:
                            break;
                        case AdType.NATIVE:
                            break;
                        case AdType.UNKNOWN:
                            break;
                        default:
                            break;
                    }
                }

                bool result = escapeTime > _timeLimitFromLastPlay;
                if (result)
                {
                    UnityEngine.Debug.LogFormat("show too fast {0},{1}", _timeLimitFromLastPlay, escapeTime);
                    _timeLimitFromLastPlay = 0;
                }
                return result;
            }

            /// <summary>
            /// 当前关卡是否免广告关卡
            /// </summary>
            /// <returns></returns>
            public bool FreeAdLevel()
            {
                // Only interstitials have free levels. With ShowInterstitialAfterLevel 3, levels 1
                // to 3 (chapter index 0 to 2) skip them. Other types never count as free.
                bool result = false;
                int curLevel = com.puzzle.minigame.framework.models.Model<com.puzzle.minigame.model.MyUserData>.Instance.UserNowChapterIndex + 1;
                switch (_adType)
                {
                    case AdType.INTERSTITIAL:
                        result = curLevel <= ConfigSettings.Configs.instance.adSetting.ShowInterstitialAfterLevel;
                        break;
                    case AdType.BANNER:
                        break;
                    case AdType.REWARDVIDEO:
                        break;
                    case AdType.NATIVE:
                        break;
                    case AdType.UNKNOWN:
                        break;
                    default:
                        break;
                }
                return result;
            }

            /// <summary>
            /// True once more than MinLoadTimeDelay has passed since the last OnLoad. With no load
            /// recorded, the whole timestamp counts, so the first load passes unless the delay
            /// exceeds the current timestamp.
            /// </summary>
            public bool CanLoad()
            {
                int escapeTimeYet = Mathf.Max(0, Utils.GetNowTimeStamp() - _lastLoadTimeStamp);
                int loadDistance = ConfigSettings.Configs.instance.adSetting.MinLoadTimeDelay;
                return escapeTimeYet > loadDistance;
            }
        }



        #endregion
        #region Game Event

        /// <summary>
        /// 播放场景Def开始的广告
        /// </summary>
        /// <param name="type"></param>
        public void AdEnterGameEvent(ViewType type)
        {
            // Maps each view to its hook. Views without a case, and hooks with empty bodies, show
            // nothing.
            switch (type)
            {
                case ViewType.ChallengeView:
                    OnChallenge();
                    break;
                case ViewType.ChooseChapter:
                    OnChooseChapter();
                    break;
                case ViewType.CuttingGame:
                    OnStartGame();
                    break;
                case ViewType.DailyGiftView:
                    OnDailyGift();
                    break;
                case ViewType.DressingView:
                    OnDressing();
                    break;
                case ViewType.FailView:
                    OnFail();
                    break;
                case ViewType.LotteryView:
                    OnLottery();
                    break;
                case ViewType.MainView:
                    OnMainView();
                    break;
                case ViewType.PauseView:
                    OnPause();
                    break;
                case ViewType.SaleView:
                    OnSaleView();
                    break;
                case ViewType.SettingView:
                    OnSetting();
                    break;
                case ViewType.ShopView:
                    OnShop();
                    break;
                case ViewType.VictoryView:
                    OnVictory();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 首次进入主界面是不放广告的
        /// </summary>
        public void OnMainView()
        {
            if (firstTimeEnterMainView)
            {
                firstTimeEnterMainView = false;
                return;
            }
            // For each later visit, InterBack chooses between the Inter_back interstitial and any
            // pooled native unit.
            if (ConfigSettings.Configs.instance.adSetting.InterBack)
            {
                ShowAD(AdType.INTERSTITIAL, AdName.Inter_back);
            }
            else
            {
              ShowAD(AdType.NATIVE);
            }
        }

        /// <summary>
        /// Starts the banner from zero-based chapter index ShowBannerAfterLevel onward. With 5,
        /// index 5 (level 6) is the first. InitBanner then shows it only once.
        /// </summary>
        public void OnStartGame()
        {
            int beginShowBannerLevelIndex = ConfigSettings.Configs.instance.adSetting.ShowBannerAfterLevel;
            if (com.puzzle.minigame.framework.models.Model<com.puzzle.minigame.model.MyUserData>.Instance.UserNowChapterIndex > beginShowBannerLevelIndex - 1)
            {
                InitBanner();
            }

        }
        /// <summary>
        /// Asks the rule whether this victory is due an interstitial, then tries Inter_win before
        /// Inter_fail. When the rule fires, the counter is already back at 0, so a show that then
        /// fails still starts a new count. Separately, a native ad is tried once the 1-based page
        /// index reaches ShowNativeAfterLevel, whether or not the interstitial ran.
        /// </summary>
        public void OnVictory()
        {
            bool result = false;
            if (adRule.OnVictory(AdType.INTERSTITIAL, ref Victory_PlayInter_Times))
            {
                result = ShowAD(AdType.INTERSTITIAL, new AdName[] { AdName.Inter_win, AdName.Inter_fail });
            }
            if (result)
            {
                Victory_PlayInter_Times = 0;
            }

            int _nativeShowLimit = ConfigSettings.Configs.instance.adSetting.ShowNativeAfterLevel;
            if (com.puzzle.minigame.framework.models.Model<com.puzzle.minigame.model.MyUserData>.Instance.UserNowPageIndex + 1 >= _nativeShowLimit)
            {
                ShowAD(AdType.NATIVE);
            }
        }
        /// <summary>
        /// Same scheme with the fail counter, trying Inter_fail first. Returns whether an
        /// interstitial was actually handed to the controller.
        /// </summary>
        public bool OnFail()
        {
            bool result = false;
            result = adRule.OnFail(AdType.INTERSTITIAL, ref Fail_PlayInter_Times);
            if (result)
            {
                result = ShowAD(AdType.INTERSTITIAL, new AdName[] { AdName.Inter_fail, AdName.Inter_win });
            }
            if (result)
            {
                Fail_PlayInter_Times = 0;
            }
            return result;
        }
        public void OnDailyGift()
        {

        }
        public void OnLottery()
        {
        }
        public void OnChallenge()
        {
        }
        public void OnChooseChapter()
        {
        }

        /// <summary>
        /// Pause and exit ask only for a named native unit. SuccessShowAd makes no controller call
        /// for native units, so a match records the play and statistics only.
        /// </summary>
        public void OnPause()
        {
            ShowAD(AdType.NATIVE, AdName.Native_pause);
        }

        public void OnSetting()
        {
        }
        public void OnShop()
        {
        }
        public void OnDressing()
        {
        }

        public void OnSaleView()
        {
        }

        public void OnExit()
        {
            ShowAD(AdType.NATIVE,AdName.Native_exit);

        }

        /// <summary>
        /// Set whenever a back interstitial is requested on resume, whether or not it showed.
        /// Nothing in this class clears it.
        /// </summary>
        public bool IsShowAd = false;
        /// <summary>
        /// Only a resume (pause false) matters. A resume while the ad or purchase flags are set
        /// just clears them. Any other resume tries the Inter_back interstitial when InterBack is
        /// on. Example: SuccessShowAd sets PauseFromAd for an interstitial; if the app pauses while
        /// it shows, the return clears the flag and no second interstitial follows.
        /// </summary>
        public void OnAppPause(bool pause)
        {
            if (!AdEnable)
            {
                return;
            }
            if (!pause)
            {
                if (PauseFromAd || PauseFromPurchase)
                {
                    PauseFromAd = false;
                    PauseFromPurchase = false;
                }
                else
                {
                    if (ConfigSettings.Configs.instance.adSetting.InterBack)
                    {
                        ShowAD(AdType.INTERSTITIAL, AdName.Inter_back);
                        IsShowAd = true;
                    }
                }
            }
        }

        #endregion
        #region Ad Show

        /// <summary>
        /// Sends the unit to the controller by its type, then records statistics and stamps the
        /// show time and CurShownAd for the requested type. The two types agree because each pool
        /// list only receives units of its own AdType. Interstitial and rewarded shows set the
        /// pause flags, and the interstitial path calls EventManager.ShowAdBreak first.
        /// </summary>
        private void SuccessShowAd(AdType type, AdUnit ad)
        {
            switch (ad.AdType)
            {
                case AdType.BANNER:
                    _adController.ShowBanner(ad.name);
                    break;
                case AdType.INTERSTITIAL:
                    com.puzzle.minigame.bases.CSharpSingletion<EventManager>.Instance.ShowAdBreak();
                PauseFromAd = true;
                _adController.ShowInterstitial(ad.name);
                PauseFromAdVipPush = true;
                    PauseFromPurchase = true;
                    break;
                    case AdType.NATIVE:
                    break;
                case AdType.REWARDVIDEO:
                    PauseFromAd = true;
                    PauseFromAdVipPush = true;
                    PauseFromPurchase = true;
                    _adController.ShowRewardedVideo(ad.name);
                    break;
                case AdType.UNKNOWN:
                    break;
                default:
                    break;
            }
            com.puzzle.minigame.bases.MonoSingleton<StatisticsTools>.instance.OnShowVideo(type);
            _adPlayInfo[type].OnPlay(ad);
        }

       
        /// <summary>
        /// 根据type以及name是否是空决定是播放banner ，还是
        /// 插屏 原声。
        /// </summary>
        private bool ShowAD(AdType type)
        {
            // An empty name makes GetAvaliableAD take any pooled unit of the type.
            string[] names = new string[1] { string.Empty };
            return ShowAD(type, names);
        }
        private bool ShowAD(AdType type, AdName adName)
        {
            // AdName values match config unit names through ToString, so an enum name must equal
            // the unit name to be found.
            string[] names = new string[1] { adName.ToString() };
            return ShowAD(type, names);
        }
        private bool ShowAD(AdType type,AdName[] adName)
        {
            List<string> names = new List<string>();
            foreach (AdName name in adName)
            {
                names.Add(name.ToString());
            }
            return ShowAD(type, names.ToArray());
        }
        /// <summary>
        /// Tries names in order and stops at the first unit that is pooled and passes CanShow. A
        /// name that fails is cleared, so only a passing unit reaches SuccessShowAd. UNKNOWN is
        /// refused before any lookup. Lookups and checks may start reloads even when nothing is
        /// shown.
        /// </summary>
        private bool ShowAD(AdType type, string[] names)
        {
            if (type == AdType.UNKNOWN)
            {
                return false;
            }
            AdUnit adUnit = null;
      
            for (int i = 0, max = names.Length; i < max; i++)
            {
                adUnit = GetAvaliableAD(type, names[i]);
                if (adUnit != null && CanShow(adUnit))
                {
                    break;
                }
                adUnit = null;
            }

            //如果寻找到其他插屏广告并且其他插屏广告能够展示
            if (adUnit != null )
            {
                SuccessShowAd(type, adUnit);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Stores the callback only after the show call returns, so the REWARDED message must
        /// arrive later to reach it. Returns false without storing anything when no rewarded unit
        /// could be shown.
        /// </summary>
        public bool ShowRewardAd(Action callBack)
        {
            if (!AdEnable)
            {
                return false;
            }
            if (ShowAD(AdType.REWARDVIDEO))
            {
                curRewardCallBack = new Action(callBack);
                return true;
            }
            return false;
        }

        Action curRewardCallBack;

        /// <summary>
        /// True when any rewarded unit sits in the pool. It checks neither the controller nor
        /// CanShow, so ShowRewardAd can still fail, for example when the controller no longer
        /// reports the unit ready.
        /// </summary>
        public bool IsRewardReady()
        {

            if (adPools == null)
            {
                return false;
            }
            if (!adPools.ContainsKey(AdType.REWARDVIDEO))
            {
                return false;
            }

            return adPools[AdType.REWARDVIDEO].Count > 0;
        }

        /// <summary>
        /// Sets the remove-ads flag first, so IsAdRemoved blocks later non-rewarded shows, then
        /// takes the banner down.
        /// </summary>
        public void BuyRemovedAd()
        {
            Model<com.puzzle.minigame.model.MyUserData>.Instance.IsRemoveAD = true;
            this.RemoveBanner();
        }
        #endregion

        public static bool IsShownAD()
        {
            // The list is created in the static constructor and holds the ads shown and not yet
            // closed.
            return ADPlayInfo.CurShownAd.Count > 0;
        }
    }

}
