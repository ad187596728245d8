/*
 * Runs the victory screen shown after a level is cleared. InitView runs once per opening: it
 * advances the saved chapter progress, picks one of two layout nodes, wires the buttons, fills the
 * star, progress-bar and VIP-gold widgets, and then decides which follow-up popup to show. Most
 * state lives in shared models (MyUserData, VictoryViewData, CuttingGameData) and in config
 * gameSetting. LastUserCleanChapterIndex is set early because nearly every later step reads it.
 * Challenge mode and chapter mode are kept apart by isChallenge checks throughout, each with its
 * own indices and its own per-chapter bonus flags. The buttons close the view and hand control
 * back to CuttingGame, which restarts the game, returns to chapter selection or opens another
 * view.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using GameItem;
using DailyGift;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.model;
using com.puzzle.minigame.tools;
using com.puzzle.minigame.framework.view;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.Models;
using com.puzzle.minigame.bases;
using com.puzzle.minigame.views;

namespace com.puzzle.minigame.views
{
    // 胜利界面
    public class VictoryView : BaseView<VictoryView>
    {
        /// <summary>
        /// Three star objects found under the active layout's Stars node by InitLocalUIVariable,
        /// then animated one after another by VictoryStarAnim.
        /// </summary>
        private GameObject[] _stars;
        /// <summary>
        /// Found under the active layout's Stars node; OnGetGold attaches a new GoldAddEffect here
        /// when chapter gold is granted.
        /// </summary>
        private Transform _goldEffect;
        /// <summary>
        /// Bottom VIP gold button, assigned in InitVictoryUIListener. OnGetVipGiftGold reads a
        /// GoldAddEffect already on it, so that method relies on the listener setup having run
        /// first.
        /// </summary>
        private Button _vipGiftGoldBtn;
        /// <summary>
        /// Label for the pending VIP gift gold. UpdateText refreshes it, and it is handed to the
        /// gold effect and to ClearVipGiftGold so they can rewrite it.
        /// </summary>
        private Text _vipGiftGoldNum;
        /// <summary>
        /// Node that receives a GoldAddEffect when a VIP collects the pending gift gold in
        /// OnVipGoldBtnClick.
        /// </summary>
        private Transform _vipGoldEffect;

        /// <summary>
        /// Five slots, one for each chapter in the current group of five shown by the level bar;
        /// SetLevelProgress fills them.
        /// </summary>
        private GameObject[] _levelProgress;
        /// <summary>
        /// Its Slider value is 0.25 times the index of the last finished slot, so slot 0 gives 0
        /// and slot 4 gives 1.0.
        /// </summary>
        private Transform _levelProgressSlider;

        /// <summary>
        /// Free-spin button of the lottery panel, assigned only when no special panel was shown.
        /// </summary>
        private Button _freeSpinBtn;

        /// <summary>
        /// Lottery controller, rebuilt on every InitView with this view as owner. Besides spins, it
        /// grants skins and gates and handles the win popups.
        /// </summary>
        private VictoryViewLotteryCtr _lottery;

        /// <summary>
        /// True when CreateSpecialView showed the cross-promotion panel or a free-reward panel. It
        /// then affects the layout choice and makes InitCenterRect skip the lottery.
        /// </summary>
        private bool m_isSpecial;
        /// <summary>
        /// Set when challenge mode cannot unlock the next challenge chapter. NextPassFunction then
        /// returns to chapter selection instead of restarting.
        /// </summary>
        private bool isDayUnlock = false;
        /// <summary>
        /// Keeps VIP gift gold from being added twice in one opening, whether it comes from the
        /// star animation or from the next-level button; InitView clears it.
        /// </summary>
        private bool isAddGold;

        public override ViewType View
        {
            get { return ViewType.VictoryView; }
        }

        private void SetButtonPostion(string node)
        {
            RectTransform nextbtntran = FindFirst(node + "/NextLevelBtn").GetComponent<RectTransform>();

            if (nextbtntran != null)
            {
                nextbtntran.anchoredPosition = new Vector2(nextbtntran.anchoredPosition.x, nextbtntran.anchoredPosition.y + 90);
            }

            RectTransform vipbtntran = FindFirst(node + "/VipGoldBtn").GetComponent<RectTransform>();

            if (vipbtntran != null)
            {
                vipbtntran.anchoredPosition = new Vector2(vipbtntran.anchoredPosition.x, vipbtntran.anchoredPosition.y + 90);
            }
        }

        /// <summary>
        /// 根据关卡显示不同的胜利界面并返回胜利界面Kye
        /// </summary>
        /// <param name="curLevel">当前关卡</param>
        /// <param name="showSimpleResultLevel">开始显示简易胜利界面的关卡</param>
        /// <returns>当前胜利界面的键值</returns>
        private string SwitchDifferentVictoryViewStyle(int curLevel, int showSimpleResultLevel)
        {
            string curVictoryNode = string.Empty;

            // Must run first, because its result feeds the layout condition below. It may also
            // activate the Extension or GetFreeItem panel as a side effect.
            m_isSpecial = CreateSpecialView();

            // Levels up to and including showSimpleResultLevel always get layout 1. For example,
            // with a limit of 10, levels 1 to 10 use Main_type_1. Later levels use layout 1 only
            // when no special panel is shown and SpinSwitch is -1; otherwise they use layout 2.
            if (curLevel <= showSimpleResultLevel
                || (!m_isSpecial&&ConfigSettings.Configs.instance.gameSetting.SpinSwitch == -1)/*空态时执行*/)
            {
                curVictoryNode = "Main_type_1";
                // VictoryViewShowType records the chosen layout in the shared model so that other
                // code, such as SetStar, can read it.
                Model<VictoryViewData>.Instance.VictoryViewShowType = 1;
            }
            else
            {
                curVictoryNode = "Main_type_2";
                Model<VictoryViewData>.Instance.VictoryViewShowType = 2;
            }

            //显示当前胜利界面
            FindFirst(curVictoryNode).gameObject.SetActive(true);

            // Callers put this node name in front of child paths such as Stars, LevelText and
            // LevelProgress, so that only the active layout's widgets are bound.
            return curVictoryNode;
        }
        /// <summary>
        /// 统计游戏胜利事件
        /// </summary>
        private void StatisticsVictory()
        {
            // 统计胜利
            if (Model<MyUserData>.Instance.isChallenge)
            {
                // Challenge wins are reported with the challenge chapter index, and the regular
                // game events are skipped.
                MonoSingleton<StatisticsTools>.instance.OnHandleDailyChallengeEnterGameGA(GameEvent.Victory,
                    Model<MyUserData>.Instance.UserNowChallengeChapterIndex);
            }
            else
            {
                // A first entry into this chapter sends an extra first-game event. The regular
                // victory event below is still sent, and both carry CostTime.
                if (Model<CuttingGameData>.Instance.IsFirstEnterThisChapter)
                {
                    MonoSingleton<StatisticsTools>.instance.OnFirstGameEvent(GameEvent.Victory,
                        Model<CuttingGameData>.Instance.CostTime);
                }

                MonoSingleton<StatisticsTools>.instance.OnGameEvent(GameEvent.Victory, Model<CuttingGameData>.Instance.CostTime);
            }
        }

        /// <summary>
        /// 初始化胜利界面的UI监听事件
        /// </summary>
        /// <param name="curVictoryNode">当前胜利界面的节点名称</param>
        private void InitVictoryUIListener(string curVictoryNode)
        {
            //监听跨游戏推广按钮事件
            if (Model<MyUserData>.Instance.IsRemoveAD)
            {
                // Players who removed ads lose the whole promotion group (the button's parent).
                // Everyone else gets a click that starts the RemoveADS subscription.
                FindFirst("CrabButton").transform.parent.gameObject.SetActive(false);
            }
            else
            {
                FindFirst("CrabButton").GetComponent<Button>().onClick.AddListener(delegate
                {
                    CSharpSingletion<SubscriptionSystem>.Instance.Subscripe(E_subscriptionType.RemoveADS);
                });
            }
            //监听返回按钮事件
            FindFirst("VictoryBackBtn").GetComponent<Button>().onClick.AddListener(GoBackFunction);
            //监听重玩按钮事件
            FindFirst("RePlayBtn").GetComponent<Button>().onClick.AddListener(GoRestartFunction);
            //监听换装按钮事件
            FindFirst("SkinBtn").GetComponent<Button>().onClick.AddListener(delegate
            {
                // Order: the game switches to the main menu, this view closes (which also resets
                // Time.timeScale), and only then the dressing view opens.
                BaseView<CuttingGame>.instance.ToMainMenu();
                CloseView();
                CSharpSingletion<EventManager>.Instance.OpenView(ViewType.DressingView);
            });
            
            //添加下一关按钮点击事件,解锁关卡进度条
            Transform next = FindFirst(curVictoryNode+ "/NextLevelBtn");
            // Only the active layout's NextLevelBtn is wired; when FindFirst returns null, no
            // handler is added.
            if (null != next)
            {
                next.GetComponent<Button>().onClick.AddListener(NextLevelProgress);
            }

            //设置底部加金币按钮的监听事件
            _vipGiftGoldBtn = FindFirst("VipGoldBtn").GetComponent<Button>();
            if (_vipGiftGoldBtn != null)
            {
                _vipGiftGoldBtn.onClick.AddListener(OnVipGoldBtnClick);
            }
        }

        /// <summary>
        /// 5秒后会解锁底部加金币按钮
        /// </summary>
        private IEnumerator UnlockGoldBtn()
        {
            // WaitForSeconds counts scaled time, so the 5-second delay stretches while
            // Time.timeScale is below 1.
            yield return new WaitForSeconds(5.0f);
            FindFirst("VicGoldBtn").GetComponent<Button>().interactable = true;
        }
  
        /// <summary>
        /// 更新界面的一些数据（如底部加金币按钮的金额）
        /// </summary>
        /// <param name="curVictoryNode">当前胜利界面的值</param>
        private void UpdateVictoryUI(string curVictoryNode)
        {
            Transform levTextTran = FindFirst(curVictoryNode + "/LevelText");
            if (null != levTextTran)
            {
                // The shown level is 1-based: a cleared index of 4 displays "5".
                levTextTran.GetComponent<Text>().text = (Model<VictoryViewData>.Instance.LastUserCleanChapterIndex + 1).ToString();
            }

            // Needs _vipGiftGoldNum, so InitLocalUIVariable must have run before this method.
            UpdateText();
        }

        /// <summary>
        /// 尝试弹出签到窗口
        /// </summary>
        /// <param name="curLv">当前关卡值</param>
        private void TryPopSignWindow(int curLv)
        {
            // The daily gift view opens only when the level equals ShowSignFirstDay and CSVTools
            // reports FirstEnterApp; both must hold.
            if (curLv == ConfigSettings.Configs.instance.gameSetting.ShowSignFirstDay && MonoSingleton<CSVTools>.instance.FirstEnterApp)
            {
                CSharpSingletion<EventManager>.Instance.OpenView(ViewType.DailyGiftView);
            }
        }

        /// <summary>
        /// 局部变量的初始化
        /// </summary>
        /// <param name="curVictoryNode">当前界面节点</param>
        private void InitLocalUIVariable(string curVictoryNode)
        {
            int count = 3;
            _stars = new GameObject[count];

            for (var i = 0; i < count; i++)
            {
                // Expects children named star1 to star3 under Stars in the active layout.
                _stars[i] = FindFirst(curVictoryNode+ "/Stars/star" + (i + 1)).gameObject;
            }

            _goldEffect = FindFirst(curVictoryNode + "/Stars/GoldEffect");

            //关卡进度条
            _levelProgressSlider = FindFirst(curVictoryNode + "/LevelProgress/LevelProgressSlider").transform;

            int childCount = 5;
            _levelProgress = new GameObject[childCount];
            for (int i = 0; i < childCount; i++)
            {
                // Expects Progress1 to Progress5 under LevelProgress/Progresses, matching the five
                // steps of 0.25 on the slider.
                _levelProgress[i] = FindFirst(curVictoryNode + "/LevelProgress/Progresses/Progress" + (i + 1)).gameObject;
            }

            //底部领取金币按钮
            _vipGiftGoldNum = FindFirst("VipGoldBtn/GoldNum").GetComponent<Text>();
            // Filled here from the current VipGiftGold before any gold effect runs, so the label
            // starts from the stored amount.
            _vipGiftGoldNum.text = Model<MyUserData>.Instance.VipGiftGold.ToString();
            _vipGoldEffect = FindFirst("VipGoldBtn/VipGoldEffet");
        }
        /// <summary>
        /// 检测页面是否完成
        /// </summary>
        private void CheckPageEnd()
        {
            // Maps the displayed level to a page index. When that result equals UserNowPageIndex +
            // 1, the OnClearPageLastLevel achievement is raised with the current UserNowPageIndex.
            int pageIndex = Utils.ChapterIndex2PageIndex(Model<VictoryViewData>.Instance.LastUserCleanChapterIndex + 1);
            if (pageIndex == Model<MyUserData>.Instance.UserNowPageIndex + 1)
            {
                MonoSingleton<StatisticsTools>.instance.OnAchievement(new AchievementArgs(AchievementType.OnClearPageLastLevel, Model<MyUserData>.Instance.UserNowPageIndex));
            }
        }

        /// <summary>
        /// 胜利后弹出窗口（一般的窗口）
        /// </summary>
        /// <param name="curLv">当前关卡</param>
        private void VictoryWindowsPop(int curLv)
        {
            // The sign window is tried first and does not count toward canPop, so it can appear
            // together with the popups below.
            TryPopSignWindow(curLv);
            bool canPop = false;
            // IsFirstVictory is computed by InitFirstVictory, which InitView calls before this
            // method, so it reflects the chapter just cleared.
            if (Model<VictoryViewData>.Instance.IsFirstVictory)
            {
                // The compound |= always calls the right side, so PopInSpecialLevel below still
                // runs even when a first-clear skin was already granted.
                canPop |= GetBonusByFirstCleanLevel();
            }

            //在特殊关卡弹出窗口
            canPop |= PopInSpecialLevel();
            // Any first-clear or special-level popup suppresses both kinds of rating prompt.
            if (canPop)
                return;

            //弹出相应的评分窗口
            var nums = ConfigSettings.Configs.instance.gameSetting.RatePush;
            // RatePush entries are compared as strings with the level number, so "12" matches
            // level 12. Each matching entry calls Rate, so a duplicate entry calls it again.
            foreach (var num in nums)
            {
                if (curLv.ToString() == num)
                {
                    BaseView<RateUsView>.instance.Rate();
                    canPop = true;
                }
            }
            // With no configured rating level, CheckAndTryRate applies its own rules instead.
            if (!canPop)
            {
                BaseView<RateUsView>.instance.CheckAndTryRate();
            }
        }

        protected override void InitView()
        {
            //关闭会觉得时间流逝的事件
            BaseView<CuttingGame>.instance.KillCuttingGameActions();

            // Created before anything that may call GetSkin, StartLottery or ToggleWinPopUpView
            // during this opening.
            _lottery = new VictoryViewLotteryCtr(this);

            PopView();
            // Per-opening flags are cleared before any step below can set them.
            isAddGold = false;
            isDayUnlock = false;
            // Started by method name; StartInitAnimation waits 0.1 seconds before playing the
            // rainbow.
            StartCoroutine("StartInitAnimation");
            StartCoroutine(UnlockGoldBtn());
            //初始化最终通过的关卡
            Model<VictoryViewData>.Instance.LastUserCleanChapterIndex = ReturnChpaterIndex();

            // May advance UserNowChapterIndex or UserNowChallengeChapterIndex, set isDayUnlock, or
            // open chapter selection when the next chapter is locked.
            TryAddChallengeOrChpaterProgress();

            // Example: a cleared index of 4 gives curLv 5. This 1-based value drives the layout
            // choice, the progress bar and the popup rules.
            int curLv = Model<VictoryViewData>.Instance.LastUserCleanChapterIndex + 1;
            int showSimpleResultLevel = ConfigSettings.Configs.instance.gameSetting.UseSimpleVictoryAfter;

            string curVictoryNode = SwitchDifferentVictoryViewStyle(curLv, showSimpleResultLevel);

            StatisticsVictory();
            //初始化相关的参数
            Model<VictoryViewData>.Instance.ResetParam();

            // Binds stars, the progress slots and the VIP label. It has to come before
            // UpdateVictoryUI, InitLevelProgress and any star animation that reads them.
            InitLocalUIVariable(curVictoryNode);

            //初始化转轮
            InitCenterRect();

            InitVictoryUIListener(curVictoryNode);

            UpdateVictoryUI(curVictoryNode);

            Model<MyUserData>.Instance.CheckItemsVisible();

            Model<VictoryViewData>.Instance.SavePlayerCurrentStar(curVictoryNode);

            // Passes the 1-based level; InitLevelProgress converts it back to an index.
            InitLevelProgress(curLv);

            // Must come before VictoryWindowsPop, which reads IsFirstVictory.
            InitFirstVictory();

            MonoSingleton<CSVTools>.instance.WriteFile();

            // The lottery is given the RewardPanel and Select rects only after the layout and
            // panels are active.
            _lottery.InitLottery(FindFirst("RewardPanel").GetComponent<RectTransform>(), FindFirst("Select").GetComponent<RectTransform>());
            
            ChangeUserPets();

            CheckPageEnd();
            AdaptationFunction();
            // Popups are decided last, once progress, first-victory state and the UI are in place.
            VictoryWindowsPop(curLv);

            //检查换装红点
            Utils.CheckBuySkinRedPoint();
        }

        /// <summary>
        /// Returns true only when a special panel was actually shown, either cross-promotion or a
        /// free reward. The caller uses that result to pick the layout and to skip the lottery.
        /// </summary>
        private bool CreateSpecialView()
        {
            //是否显示特殊胜利界面
            int sp = ConfigSettings.Configs.instance.gameSetting.ShowSpecialVictory;
            //当前显示关卡UI
            int uiLv = Model<VictoryViewData>.Instance.LastUserCleanChapterIndex + 1;

            //以下为跨游戏推广的显示条件
            if (ConfigSettings.Configs.instance.gameSetting.UseCrossPush && uiLv % 10 == 8)
            {
                FindFirst("Extension").gameObject.SetActive(true);
                int type = 0;
                MonoSingleton<StatisticsTools>.instance.OnShowVictory("CrossPro", type);

                return true;
            }
            else
            {
                // The free reward needs the rewarded-video value from GetLastADShowTimeYet to be
                // at least 60. For example, 45 returns false and 60 goes on.
                float lastTimeShow = MonoSingleton<AdTools>.instance.GetLastADShowTimeYet(AdType.REWARDVIDEO);
                //超过60S就显示自由奖励
                if (lastTimeShow < 60)
                {
                    return false;
                }

                // It also needs RewardButton to report a visible reward; otherwise no panel is
                // shown.
                if (!RewardButton.HasVisibleReward())
                {
                    return false;
                }

                //展示自由奖励（六选一中有五个选择为奖励物品展示，一个选择为显示刷新奖章）
                int index = Random.Range(0, 6);
                Transform freeItem = FindFirst("GetFreeItem");

                bool res = false;
                if (index != 5)
                {
                    res = InitSpecialView(index);
                    // GetFreeItem is activated only if InitSpecialView succeeded.
                    freeItem.gameObject.SetActive(res);
                }

                return res;
            }
        }

        /// <summary>
        /// 初始化自由奖励界面
        /// </summary>
        /// <param name="index">需要显示的自由奖励界面的值</param>
        private bool InitSpecialView(int index)
        {
            // The one reward button under GetFreeItem gets a different CallBackReward for each
            // kind of offer.
            RewardButton rewardBtn = FindFirst("GetFreeItem/FreeSpin").GetComponent<RewardButton>();
            //展示展示物品
            ItemType findType = (ItemType)index;

            // Index 0 is a fixed gold offer of 250 coins; it does not depend on the daily limit.
            if (index == 0)
            {
                Transform normalBonus = FindFirst("GetFreeItem/ItemRect/Normal");
                normalBonus.gameObject.SetActive(true);

                Transform normalBonusNum = FindFirst("GetFreeItem/ItemRect/Normal/nowValue");
                Transform coinIcon = FindFirst("GetFreeItem/ItemRect/Normal/coin");
                int bonus = 250;

                normalBonusNum.GetComponent<Text>().text = "+" + bonus;
                rewardBtn.CallBackReward = delegate
                {
                    int oldGold = Model<MyUserData>.Instance.Gold;
                    int currentGold = oldGold + bonus;
                    Model<MyUserData>.Instance.AddGold(bonus, new CoinGetArgs(bonus, FromType.Rewarded, ViewType.VictoryView));

                    // The count-up effect is added and played only when coinIcon has no
                    // GoldAddEffect yet. Later grants in the same view only add the gold.
                    GoldAddEffect get_goldAddEffect = coinIcon.GetComponent<GoldAddEffect>();
                    if (null == get_goldAddEffect)
                    {
                        get_goldAddEffect = coinIcon.gameObject.AddComponent<GoldAddEffect>();
                        get_goldAddEffect.ShowEffect(oldGold, currentGold, null, null);
                    }

                    MonoSingleton<StatisticsTools>.instance.OnGetVictoryBtn("240Coin");
                };

                MonoSingleton<StatisticsTools>.instance.OnShowVictory("240Coin");

                return true;
            }
            else
            {
                // For the other indexes, a random item of that type is offered. An empty list
                // falls through to return false.
                var itemDatas = Utils.GetItemDatas(findType);
                if (itemDatas.Count > 0)
                {
                    BasicGameItemsData skin = itemDatas[Random.Range(0, itemDatas.Count)];
                    ItemType itemType = Utils.ItemTypeConvert(skin);
                    // One key per converted item type. When DailyTools.TryGet refuses the key,
                    // nothing is shown. The key's history is updated only when the reward is
                    // actually claimed.
                    string key = "VictoryDailyBonus:" + itemType;
                    bool get = DailyTools.TryGet(key);
                    if (!get)
                        return false;

                    // The item's equip cost is shown in originValue as the price the player would
                    // otherwise pay.
                    float costGold = Utils.GetEquipCost(skin);
                    Text num = FindFirst("GetFreeItem/originValue").GetComponent<Text>();
                    num.text = costGold.ToString();
                    Transform item = FindFirst("GetFreeItem/ItemRect/Item");
                    item.gameObject.SetActive(true);

                    //通过id对应找到素材赋值到对应的UI控件上
                    Image icon = item.GetComponent<Image>();
                    icon.sprite = BasicGameItemsData.GetIcon(skin);
                    // Resizes the Image to the sprite's own pixel size, because icons differ in
                    // size.
                    icon.SetNativeSize();

                    rewardBtn.CallBackReward = delegate
                    {
                        // 86400 seconds is 24 hours, the same span GetBonusByFirstCleanLevel uses
                        // for its timed skins.
                        _lottery.GetSkin(skin, 86400);
                        MonoSingleton<StatisticsTools>.instance.OnGetVictoryBtn(findType.ToString(), skin.ID);
                        DailyTools.UpdateHistory(key);
                    };
                    MonoSingleton<StatisticsTools>.instance.OnShowVictory(findType.ToString(), skin.ID);

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 初始化中间图形化界面
        /// </summary>
        private void InitCenterRect()
        {
            // A special panel takes the lottery's place, so neither the panel nor the spin
            // handlers are set up.
            if (m_isSpecial)
                return;

            FindFirst("Lottery").gameObject.SetActive(true);

            _freeSpinBtn = FindFirst("Lottery/FreeSpin").GetComponent<Button>();

            RewardButton rewardBtn = _freeSpinBtn.GetComponent<RewardButton>();
            if (null != rewardBtn)
            {
                rewardBtn.CallBackReward = delegate
                {
                    // Set before StartLottery, so the spin can see that a rewarded video was
                    // watched.
                    Model<VictoryViewData>.Instance.CanLottery = true;
                    Model<VictoryViewData>.Instance.HasWatchRv = true;
                    _lottery.StartLottery();
                    MonoSingleton<StatisticsTools>.instance.OnShowVideo(ViewType.VictoryView);
                };
                rewardBtn.Button.onClick.AddListener(delegate
                {
                    MonoSingleton<StatisticsTools>.instance.OnButtonClick(ButtonType.SpinLottery);
                });
                // The button may skip the ad FreeLotteryTimes times. Each skip fires OnPassAd,
                // which lowers the shared counter, so later openings start with fewer free spins.
                rewardBtn.PassAdTimes = Model<VictoryViewData>.Instance.FreeLotteryTimes;
                rewardBtn.OnPassAd += delegate
                {
                    DebugTools.LogError("VictoryView pass ad");
                    Model<VictoryViewData>.Instance.FreeLotteryTimes--;
                };
            }

            // NoReward is shown under FreeSpin while at least one free spin remains.
            if (Model<VictoryViewData>.Instance.FreeLotteryTimes > 0)
            {
               FindFirst("Lottery/FreeSpin/ShowImage/NoReward").gameObject.SetActive(true);
            }

            MonoSingleton<StatisticsTools>.instance.OnShowVictory("Spin");
        }

        /// <summary>
        /// 更新UI文本
        /// </summary>
        void UpdateText()
        {
            // Refreshes the shared gold button texts and rewrites the VIP label from the stored
            // VipGiftGold.
            GoldBtn.UpdateTexts();
            _vipGiftGoldNum.text = Model<MyUserData>.Instance.VipGiftGold.ToString();
        }

        void StartAnimation()
        {
            UGUIAnimation animation = FindFirst("RainBow-Animation").GetComponent<UGUIAnimation>();

            animation.Play(true);
        }

        private IEnumerator StartInitAnimation()
        {
            // Waits 0.1 seconds of scaled time before looking up and playing the rainbow
            // animation.
            yield return new WaitForSeconds(0.1f);

            UGUIAnimation rainBowAnimation = FindFirst("RainBow-Animation").GetComponent<UGUIAnimation>();

            rainBowAnimation.Play(true);
        }

        /// <summary>
        /// Sets the score label from the star count: count 1 or less (including 0) shows "Win", 2
        /// shows "Good", 3 or more shows "Perfect". curVictoryNode must be the active layout name.
        /// </summary>
        public void SetStar(int count, string curVictoryNode)
        {
            Transform scoreTran = FindFirst(curVictoryNode + "/Stars/Score");
            FastEffect.SwitchObject scoreSwitchObject = scoreTran.GetComponent<FastEffect.SwitchObject>();
            if (count <= 1)
            {
                scoreSwitchObject.Toggle("Win");
            }
            else if (count == 2)
            {
               scoreSwitchObject.Toggle("Good");
            }
            else
            {
                scoreSwitchObject.Toggle("Perfect");
            }

            if (Model<VictoryViewData>.Instance.VictoryViewShowType == 1)
            {
                // The star chain starts 0.5 seconds later through Invoke by method name, so
                // IVictoryStarAnim must keep that name.
                Invoke("IVictoryStarAnim", 0.5f);
            }
            else
            {
                Invoke("IVictoryStarAnim", 0.5f);
            }
        }

        private void IVictoryStarAnim()
        {
            VictoryStarAnim(0);
        }

        /// <summary>
        /// Animates stars one by one: each animation's completion callback calls the next index.
        /// With CurLevelStarToShow at 3, stars 0 to 2 play and index 3 reaches the gift-gold
        /// branch. With 2, index 2 fails the check below and the chain stops without gift gold. The
        /// click sound plays on every step, including the last one.
        /// </summary>
        private void VictoryStarAnim(int indexOfStar)
        {
            MonoSingleton<AudioManager>.instance.PlayEffectMusic("Sfx_Click");
            // Both halves are needed: the chain reaches this index only after all three stars
            // played. VIPCoin of -1 turns off the gift-gold grant.
            if (indexOfStar >= _stars.Length && Model<VictoryViewData>.Instance.CurLevelStarToShow >= _stars.Length)
            {
                if (ConfigSettings.Configs.instance.gameSetting.VIPCoin == -1)
                {
                    return;
                }
                OnGetVipGiftGold();

                return;
            }

            GameObject star = _stars[indexOfStar];
            if (null == star)
            {
                return;
            }

            if (indexOfStar < Model<VictoryViewData>.Instance.CurLevelStarToShow)
            {
                UGUIAnimation animation = star.GetComponent<UGUIAnimation>();

                // The next star starts only when this star's animation completes, while the scale
                // tween runs at the same time.
                animation.Play(true, ()=>{
                    VictoryStarAnim(indexOfStar + 1);
                });
                star.transform.DOScale(1, 0.6f);
            }
        }

        /// <summary>
        /// 每关第一次通关会得到冠军的奖励
        /// </summary>
        void OnGetCrown()
        {
            // The crown gold uses the same per-chapter bonus flag as OnGetGold, so a chapter pays
            // out only once.
            bool hasGot = Model<MyUserData>.Instance.GetUserChapterData().HasGetBonus(Model<VictoryViewData>.Instance.LastUserCleanChapterIndex);

            if (!hasGot)
            {
                int addGold = ConfigSettings.Configs.instance.gameSetting.GetCoinWhen3;
                int oldGold = Model<MyUserData>.Instance.Gold;
                Model<MyUserData>.Instance.AddGold(addGold, new CoinGetArgs(addGold, FromType.Free, ViewType.VictoryView));

                Model<MyUserData>.Instance.GetUserChapterData().SetHasGetBonus(Model<VictoryViewData>.Instance.LastUserCleanChapterIndex, true);
            }
        }

        /// <summary>
        /// 如果还没领过所获得的金币，那么是否已领取保存
        /// </summary>
        void OnGetGold()
        {
            // The bonus flag is read and set on the regular chapter data, so a chapter pays this
            // gold once across all openings.
            bool hasGot = Model<MyUserData>.Instance.GetUserChapterData().HasGetBonus(Model<VictoryViewData>.Instance.LastUserCleanChapterIndex);

            if (!hasGot)
            {
                int addGold = ConfigSettings.Configs.instance.gameSetting.GetCoinWhen3;
                int oldGold = Model<MyUserData>.Instance.Gold;
                Model<MyUserData>.Instance.AddGold(addGold, new CoinGetArgs(addGold, FromType.Free, ViewType.VictoryView));

                GoldAddEffect goldAddEffect = _goldEffect.gameObject.AddComponent<GoldAddEffect>();
                goldAddEffect.ShowEffect(oldGold, oldGold + addGold, null, null);

                Model<MyUserData>.Instance.GetUserChapterData().SetHasGetBonus(Model<VictoryViewData>.Instance.LastUserCleanChapterIndex, true);
            }
        }

        void OnGetVipGiftGold()
        {
            bool hasGot;
            // The bonus flag lives on separate data for challenge and chapter mode, so the same
            // index is tracked on its own in each mode.
            if (Model<MyUserData>.Instance.isChallenge)
            {
                hasGot = Model<MyUserData>.Instance.GetUserChallengeChapterData().HasGetBonus(Model<VictoryViewData>.Instance.LastUserCleanChapterIndex);
            }
            else
            {
                hasGot = Model<MyUserData>.Instance.GetUserChapterData().HasGetBonus(Model<VictoryViewData>.Instance.LastUserCleanChapterIndex);
            }

            // Needs both an unclaimed chapter and VIPCoin other than -1. For example, with VIPCoin
            // 50 and a gift balance of 100, the label counts up from 100 to 150.
            if (!hasGot && ConfigSettings.Configs.instance.gameSetting.VIPCoin != -1)
            {
                int addGold = ConfigSettings.Configs.instance.gameSetting.VIPCoin;
                int oldGold = Model<MyUserData>.Instance.VipGiftGold;

                // isAddGold blocks a second add in the same opening, for example after
                // NextLevelProgress already granted it. The chapter flag below is still set.
                if (!isAddGold)
                {
                    Model<MyUserData>.Instance.AddVipGiftGold(addGold);
                    _vipGiftGoldBtn.GetComponent<GoldAddEffect>().ShowEffect(oldGold, oldGold + addGold, _vipGiftGoldNum);
                    isAddGold = true;
                }

                if (Model<MyUserData>.Instance.isChallenge)
                {
                    Model<MyUserData>.Instance.GetUserChallengeChapterData()
                        .SetHasGetBonus(Model<VictoryViewData>.Instance.LastUserCleanChapterIndex, true);
                }
                else
                {
                    Model<MyUserData>.Instance.GetUserChapterData()
                        .SetHasGetBonus(Model<VictoryViewData>.Instance.LastUserCleanChapterIndex, true);
                }
            }
        }

        [System.Obsolete("弃用的播放方式")]
        void CreateAnimationTween(int indexOfStar = 0, TweenCallback action = null)
        {
            if (indexOfStar >= _stars.Length)
            {
                return;
            }

            GameObject star = _stars[indexOfStar];
            if (null == star)
            {
                return;
            }
            star.transform.localScale = Vector3.one;

            action = () => {
                CreateAnimationTween(indexOfStar + 1, action);
            };

            if (indexOfStar < Model<VictoryViewData>.Instance.CurLevelStarToShow)
            {
                star.transform.DOPunchPosition(new Vector3(1f, 0, 0), 0.6f);
                star.transform.DOShakeScale(0.6f, 1f, 10, 90).OnComplete(action);
            }
            else
            {
                star.transform.DOPunchPosition(Vector3.one * 0.2f, 0.6f);
                star.transform.DOShakeScale(0.6f, 0.3f, 10, 90).OnComplete(action);

            }
        }
        
        /// <summary>
        /// tk获胜游戏时替换tk为当前选择的tk
        /// 获胜游戏时替换为之前选择的tk
        /// </summary>
        private void ChangeUserPets()
        {
            //1、先判断是哪种，切猫还是切狗
            var curCharacter = Model<CuttingGameData>.Instance.GetTargetType;
            // Character targets play a victory animation chosen by resourcesName. A name not in
            // this list activates nothing.
            if (curCharacter == ChapterConfig.ChapterTargetType.Character)
            {
                //2、判断切猫是哪种猫，切猫的动作表现不一样，动作实现分布在不同的子节点上
                switch (Model<MyUserData>.Instance.Character.resourcesName)
                {
                    case "Cat":
                        PlayChildDragonBoneAnim("shenglimiao");
                        break;

                    case "02_Cat_Plush":
                        PlayChildDragonBoneAnim("shenglibuou");
                        break;

                    case "03_Dog":
                        PlayChildDragonBoneAnim("shengligou");
                        break;

                    case "04_Dog_Hashiqi":
                        PlayChildDragonBoneAnim("shenglihashiqi");
                        break;

                    case "05_Pig":
                        PlayChildDragonBoneAnim("shenglipig");
                        break;

                    case "06_Cat3":
                        PlayChildDragonBoneAnim("shenglicat3");
                        break;

                    case "07_Dog_keji":
                        PlayChildDragonBoneAnim("shenglikeji");
                        break;

                    case "08_panda":
                        PlayChildDragonBoneAnim("shenglipanda");
                        break;

                    case "09_Kaola":
                        PlayChildDragonBoneAnim("shenglikaola");
                        break;

                    default:
                        break;
                }
            }
            else
            {
                //判断当前的母狗模型是否有这样的名字，有就播放小狗的动作，没有就播放小猫的动作
                if (Model<MyUserData>.Instance.Character.resourcesName.Contains("dog"))
                {
                    PlayChildDragonBoneAnim("shenglimugou");
                }
                else
                {
                    PlayChildDragonBoneAnim("shenglimumao");
                }
            }
        }

        /// <summary>
        /// 播放子节点上的龙骨动画
        /// </summary>
        /// <param name="nodeName">子节点名字</param>
        private void PlayChildDragonBoneAnim(string nodeName)
        {
            // Activating the named child is the whole action; whatever component it carries plays
            // the animation once it is enabled.
            FindFirst(nodeName).gameObject.SetActive(true);
        }

        /// <summary>
        /// 适配方案
        /// </summary>
        private void AdaptationFunction()
        {
            // Runs only when Adaptation.screenPer is 2. It scales back_Image, GetReward and
            // FreeSpin to 0.9 and moves each 26 units left; FreeSpin also moves 18 units up.
            if (Adaptation.screenPer == 2)
            {
                Transform backImageTran = FindFirst("back_Image");
                if (null != backImageTran)
                {
                    backImageTran.transform.localScale = new Vector3(0.9f, 0.9f, 1);
                    backImageTran.transform.localPosition = new Vector3(backImageTran.localPosition.x - 26, backImageTran.localPosition.y, 0);
                }

                Transform getRewardBtnTran = FindFirst("GetReward");
                if (null != getRewardBtnTran)
                {
                    getRewardBtnTran.transform.localScale = new Vector3(0.9f, 0.9f, 1);
                    getRewardBtnTran.transform.localPosition = new Vector3(getRewardBtnTran.localPosition.x - 26, getRewardBtnTran.localPosition.y, 0);
                }

                Transform rotaryBtnTran = FindFirst("FreeSpin");
                if (null != rotaryBtnTran)
                {
                    rotaryBtnTran.transform.localScale = new Vector3(0.9f, 0.9f, 1);
                    rotaryBtnTran.localPosition = new Vector3(rotaryBtnTran.localPosition.x - 26, rotaryBtnTran.localPosition.y + 18, 0);
                }

            }
        }

        /// <summary>
        /// 初始化关卡进度条
        /// </summary>
        /// <param name="chapterId">当前关卡</param>
        /// <param name="isAddIndex">是否添加下一个关卡进度</param>
        private void InitLevelProgress(int chapterId, bool isAddIndex = false)
        {
            // Challenge mode has no level bar; the slider stays inactive.
            if (Model<MyUserData>.Instance.isChallenge)
            {
                return;
            }

            _levelProgressSlider.gameObject.SetActive(true);

            // chapterId is 1-based here. Subtracting ChapterIndexInProgress moves back to the
            // first chapter of its group of five. For example, if that returns 2 for index 7, the
            // slots show chapters 5 to 9.
            int curChapterId = chapterId - 1;

            int offset = Utils.ChapterIndexInProgress(curChapterId);

            if (offset == 0)
            {
                SetLevelProgress(curChapterId, isAddIndex);
            }
            else
            {
                curChapterId -= offset;
                SetLevelProgress(curChapterId, isAddIndex);
            }
        }

        /// <summary>
        /// 设置关卡进度条
        /// </summary>
        /// <param name="chapterId">当前关卡</param>
        /// <param name="isAddIndex">是否添加下一个关卡进度</param>
        private void SetLevelProgress(int chapterId, bool isAddIndex)
        {
            // With isAddIndex set, one more chapter than UserGoChapterIndex counts as finished.
            // NextLevelProgress uses this to light the newly reached slot.
            bool finish = false;
            int chapterIndedx = 0;

            if (isAddIndex)
            {
                //已解锁的关卡进度
                chapterIndedx = Model<MyUserData>.Instance.UserGoChapterIndex + 1;
            }
            else
            {
                chapterIndedx = Model<MyUserData>.Instance.UserGoChapterIndex;
            }

            // Slot i stands for chapterId + i. For example, starting at 5 with UserGoChapterIndex
            // 7, slots 0 to 2 finish and the slider ends at 0.5. If no slot finishes, the slider
            // value is left unchanged.
            for (int i = 0; i < 5; i++)
            {
                if (chapterId <= chapterIndedx)
                {
                    finish = true;
                }
                else
                {
                    finish = false;
                }

                // Monkey levels show the Monkey child; other levels show Item and hide Monkey and
                // its Finsh mark.
                if (Utils.IsMonkeyLevel(chapterId))
                {
                    _levelProgress[i].transform.Find("Monkey").gameObject.SetActive(true);
                    _levelProgress[i].transform.Find("Monkey/Finsh").gameObject.SetActive(false);

                    if (finish)
                    {
                        _levelProgress[i].transform.Find("Monkey/Finsh").gameObject.SetActive(true);
                        _levelProgressSlider.GetComponent<Slider>().value = 0.25f * i;
                    }
                }
                else
                {
                    _levelProgress[i].transform.Find("Item").gameObject.SetActive(true);
                    _levelProgress[i].transform.Find("Item/Finsh").gameObject.SetActive(false);
                    _levelProgress[i].transform.Find("Monkey").gameObject.SetActive(false);
                    _levelProgress[i].transform.Find("Monkey/Finsh").gameObject.SetActive(false);


                    if (finish)
                    {
                        _levelProgress[i].transform.Find("Item/Finsh").gameObject.SetActive(true);
                        _levelProgressSlider.GetComponent<Slider>().value = 0.25f * i;
                    }
                }

                // Moves on to the chapter for the next slot.
                chapterId++;
            }
        }

        /// <summary>
        /// 在特殊关弹出窗口
        /// </summary>
        /// <returns>是否有在该关卡弹出窗口</returns>
        private bool PopInSpecialLevel()
        {
            // BundlePush is checked before VIPPush, both by string comparison with the 1-based
            // level. The first match opens its popup and returns true, even if IsWinPopEnable
            // makes ToggleWinPopUpView return early.
            int uiLv = Model<VictoryViewData>.Instance.LastUserCleanChapterIndex + 1;
            var bundNums = ConfigSettings.Configs.instance.gameSetting.BundlePush;
            foreach (var item in bundNums)
            {
                if (uiLv.ToString() == item)
                {
                    ToggleWinPopUpView(true, VictoryPopViewType.GetBundle);
                    return true;
                }
            }

            var vipNums = ConfigSettings.Configs.instance.gameSetting.VIPPush;
            foreach (var item in vipNums)
            {
                if (uiLv.ToString() == item)
                {
                    ToggleWinPopUpView(true, VictoryPopViewType.GetVIP);
                    return true;
                }
            }

            return false;
        }

        private bool GetBonusByFirstCleanLevel()
        {
            int uiLv = Model<VictoryViewData>.Instance.LastUserCleanChapterIndex + 1;
            // Items tied to a level achievement are granted on the level given by their
            // unLockLevel, with no time argument passed to GetSkin.
            var levelAchieveDatas = Utils.ItemDataBase.Where(x => x.itemJurisdiction == ItemJurisdictionBelone.LevelAchieve);

            foreach (var data in levelAchieveDatas)
            {
                //通关开出皮肤统一表现
                if (data.unLockLevel == uiLv)
                {
                    _lottery.GetSkin(Utils.GetItemData(data.ID));
                    return true;
                }
            }

            // 24 * 60 * 60 = 86400 seconds, the span passed with each configured push skin below.
            int time = 24 * 60 * 60;
            //通关开出皮肤特殊表现
            if (uiLv == ConfigSettings.Configs.instance.gameSetting.HatPush)
            {
                _lottery.GetSkin(Utils.GetItemData(10010), time);
            }
            else if (uiLv == ConfigSettings.Configs.instance.gameSetting.RolePush)
            {
                _lottery.GetSkin(Utils.GetItemData(20006), time);
            }
            else if (uiLv == ConfigSettings.Configs.instance.gameSetting.GlassesPush)
            {
                _lottery.GetSkin(Utils.GetItemData(10003), time);
            }
            else if (uiLv == ConfigSettings.Configs.instance.gameSetting.WeaponPush)
            {
                _lottery.GetSkin(Utils.GetItemData(30004), time);
            }
            else
            {
                return false;
            }

            return true;
        }

        void NextPassFunction()
        {
            // Closes first (which resets Time.timeScale). A locked next challenge chapter then
            // sends the player back to selection; every other case restarts with false.
            CloseView();
            if (Model<MyUserData>.Instance.isChallenge && isDayUnlock)
            {
                BaseView<CuttingGame>.instance.ReturnChooseFunction();
                return;
            }
            BaseView<CuttingGame>.instance.RestartFunction(false);
        }
        
        /// <summary>
        /// When the cleared chapter is the furthest one unlocked, the bar first animates the newly
        /// reached slot, and the view closes 0.5 seconds later. Otherwise it moves on at once.
        /// After that, VIP gift gold not granted yet is added without the effect, once per chapter as
        /// in OnGetVipGiftGold: the chapter bonus flag is checked and set.
        /// </summary>
        void NextLevelProgress()
        {
            if (!Model<MyUserData>.Instance.isChallenge)
            {
                if (Model<VictoryViewData>.Instance.LastUserCleanChapterIndex == Model<MyUserData>.Instance.UserGoChapterIndex)
                {
                    //添加下一个进度条
                    InitLevelProgress(Model<MyUserData>.Instance.UserNowChapterIndex + 1, true);
                    // Invoke by name delays the close 0.5 seconds so the new slot is visible; the
                    // gift-gold block below still runs right away.
                    Invoke("NextPassFunction", 0.5f);
                }
                else
                {
                    NextPassFunction();
                }

            }
            else
            {
                NextPassFunction();
            }

            int cleanIndex = Model<VictoryViewData>.Instance.LastUserCleanChapterIndex;
            bool isChallenge = Model<MyUserData>.Instance.isChallenge;
            if (!isAddGold && ConfigSettings.Configs.instance.gameSetting.VIPCoin != -1 &&
                !(isChallenge ? Model<MyUserData>.Instance.GetUserChallengeChapterData().HasGetBonus(cleanIndex) : Model<MyUserData>.Instance.GetUserChapterData().HasGetBonus(cleanIndex)))
            {
                Model<MyUserData>.Instance.AddVipGiftGold(ConfigSettings.Configs.instance.gameSetting.VIPCoin);
                isAddGold = true;
                if (isChallenge) Model<MyUserData>.Instance.GetUserChallengeChapterData().SetHasGetBonus(cleanIndex, true);
                else Model<MyUserData>.Instance.GetUserChapterData().SetHasGetBonus(cleanIndex, true);
            }
        }

        private void OnVipGoldBtnClick()
        {
            // VIPs move the whole pending gift gold into Gold and clear it; for example, 150
            // pending turns Gold 1000 into 1150. Other players get the VipGiftGoldPop
            // notification.
            if (Model<MyUserData>.Instance.IsVip)
            {
                int addCoin = Model<MyUserData>.Instance.VipGiftGold;
                int oldCoin = Model<MyUserData>.Instance.Gold;
                Model<MyUserData>.Instance.AddGold(addCoin, new CoinGetArgs(addCoin, FromType.Free, ViewType.VictoryView));

                _vipGoldEffect.gameObject.AddComponent<GoldAddEffect>().ShowEffect(oldCoin, oldCoin + addCoin);
                // The label is passed in so the clear can also reset what is displayed.
                Model<MyUserData>.Instance.ClearVipGiftGold(_vipGiftGoldNum);
            }
            else
            {
                CSharpSingletion<EventManager>.Instance.OpenNotify(new NotificationOpenArgs(NotificationViewOpenType.VipGiftGoldPop));
            }
        }

        void GoBackFunction()
        {
            // Closes first, then returns to chapter selection; progress stays advanced.
            CloseView();
            BaseView<CuttingGame>.instance.ReturnChooseFunction();
        }

        void GoRestartFunction()
        {
            //恢复时间流逝
            Time.timeScale = 1;
            //回退进度条
            TryRegressionLevelProgress();
            CloseView();
            BaseView<CuttingGame>.instance.RestartFunction(false);
        }

        public override void CloseView()
        {
            // Every close path resets Time.timeScale to 1, so later views and coroutines run at
            // normal speed.
            Time.timeScale = 1;
            base.CloseView();
        }

        private void TryAddLevelProgress()
        {
            //将购买进度更新到当前最新进度
            Model<MyUserData>.Instance.UserGoChapterIndex = Mathf.Max(Model<MyUserData>.Instance.UserGoChapterIndex, Model<MyUserData>.Instance.UserNowChapterIndex);
            // An unlocked next chapter becomes current and its fail count is reset. Otherwise the
            // current index stays, chapter selection opens with its unlock window, and the game
            // returns to the choose screen during InitView.
            if (Utils.CheckUnlockChapter(Model<MyUserData>.Instance.UserNowChapterIndex + 1))
            {
                Model<MyUserData>.Instance.UserNowChapterIndex++;
                Model<CuttingGameData>.Instance.ResetFailTimesWithChapter(Model<MyUserData>.Instance.UserNowChapterIndex);
            }
            else
            {
                //显示进入页面的提示界面
                BaseView<ChooseChapter>.instance.OnOpenView(() =>
                {
                    BaseView<ChooseChapter>.instance.ToggleUnlockWindow(true);
                });
                BaseView<CuttingGame>.instance.ReturnChooseFunction();
            }
        }
        
        //当退到当前挑战模式的进度时，清空上次通过的进度
        private void TryRegressionLevelProgress()
        {
            // Steps back only when the current index is exactly one past the cleared chapter,
            // meaning this win advanced it. For example, cleared 4 and current 5 gives 4; if no
            // advance happened, the index is left alone.
            if (Model<MyUserData>.Instance.isChallenge)
            {
                if (Model<MyUserData>.Instance.UserNowChallengeChapterIndex == Model<VictoryViewData>.Instance.LastUserCleanChapterIndex+1)
                {
                    Model<MyUserData>.Instance.UserNowChallengeChapterIndex = Model<VictoryViewData>.Instance.LastUserCleanChapterIndex;
                }
            }
            else
            {
                if (Model<MyUserData>.Instance.UserNowChapterIndex == Model<VictoryViewData>.Instance.LastUserCleanChapterIndex+1)
                {
                    Model<MyUserData>.Instance.UserNowChapterIndex = Model<VictoryViewData>.Instance.LastUserCleanChapterIndex;
                }
            }
        }

        private void TryAddChallengeLevelProgress()
        {
            // Same pattern as TryAddLevelProgress, but for challenge indices. A locked next
            // chapter sets isDayUnlock instead of opening selection.
            Model<MyUserData>.Instance.UserGoChallengeChapterIndex = Mathf.Max(Model<MyUserData>.Instance.UserGoChallengeChapterIndex, Model<MyUserData>.Instance.UserNowChallengeChapterIndex);
            if (Utils.CheckUnlockChallengeChapter(Model<MyUserData>.Instance.UserNowChallengeChapterIndex + 1))
            {
                Model<MyUserData>.Instance.UserNowChallengeChapterIndex++;
                Model<CuttingGameData>.Instance.ResetFailTimesWithChapter(Model<MyUserData>.Instance.UserNowChallengeChapterIndex);
            }
            else
            {
                isDayUnlock = true;
            }
        }

        /// <summary>
        /// 返回通关的章节数（目的是兼容不同模式下的胜利界面显示）
        /// </summary>
        /// <returns></returns>
        private int ReturnChpaterIndex()
        {
            // In challenge mode this is read before the challenge index is advanced, so it gives
            // the cleared challenge chapter.
            if (Model<MyUserData>.Instance.isChallenge)
            {
                return Model<MyUserData>.Instance.UserNowChallengeChapterIndex;
            }

            return Model<MyUserData>.Instance.UserNowChapterIndex;
        }

        /// <summary>
        /// 尝试添加挑战模式或者章节模式的进度（目的是兼容不同模式过关产项目)
        /// </summary>
        private void TryAddChallengeOrChpaterProgress()
        {
            if (Model<MyUserData>.Instance.isChallenge)
            {
                // The cleared chapter is marked and the next one unlocked before
                // TryAddChallengeLevelProgress checks CheckUnlockChallengeChapter on that same
                // next index.
                Utils.SetDayChapterCleared(Model<MyUserData>.Instance.UserNowChallengeChapterIndex);
                Utils.SetDaychapterUnlcok(Model<MyUserData>.Instance.UserNowChallengeChapterIndex + 1);
                TryAddChallengeLevelProgress();
            }
            else
            {
                TryAddLevelProgress();
            }
        }

        private void InitFirstVictory()
        {
            if (Model<MyUserData>.Instance.isChallenge)
            {
                // OnVictory records the cleared chapter, and its result is stored as
                // IsFirstVictory for VictoryWindowsPop.
                Model<VictoryViewData>.Instance.IsFirstVictory = Model<MyUserData>.Instance.GetUserChallengeChapterData()
                //注册第一次所完成关卡的进度
                .OnVictory(Model<VictoryViewData>.Instance.LastUserCleanChapterIndex);
            }
            else
            {
                Model<VictoryViewData>.Instance.IsFirstVictory = Model<MyUserData>.Instance.GetUserChapterData()
                //注册第一次所完成关卡的进度
                .OnVictory(Model<VictoryViewData>.Instance.LastUserCleanChapterIndex);
            }
        }

        /// <summary>
        /// 弹出胜利的弹窗入口
        /// </summary>
        /// <param name="open">是否打开</param>
        /// <param name="type">弹出胜利的类型</param>
        /// <param name="sprite">图片资源</param>
        /// <param name="str">方框中要显示的内容</param>
        public void ToggleWinPopUpView(bool open, VictoryPopViewType type = VictoryPopViewType.GetItem, Sprite sprite = null, string str = "")
        {
            // The lottery decides per popup type whether a win popup may open; if it refuses,
            // nothing is sent.
            if (!_lottery.IsWinPopEnable(type))
            {
                return;
            }

            var onclickEvent = new System.Action<VictoryPopViewType, Button>(_lottery.OnClick);
            NotificationOpenArgs args = new NotificationOpenArgs(NotificationViewOpenType.WinPop);
            // Packed as an untyped array in this order (type, open, sprite, str, click callback),
            // so the order is part of the contract with the WinPop notification.
            object[] parameter = new object[] { type, open, sprite, str, onclickEvent };
            CSharpSingletion<EventManager>.Instance.OpenNotify(args, parameter);

        }

        /// <summary>
        /// 底部按钮增加的金币数量
        /// </summary>
        /// <param name="gold">增加的金币数量</param>
        public void ShowGoldAddEffect(int gold, Transform parent)
        {
            // Zero or negative amounts do nothing. The effect only animates the VicGoldText label
            // from the current Gold to Gold plus the amount; it does not add any gold.
            if (gold > 0)
            {
                // A new GoldAddEffect is added to parent on every call, even when the label lookup
                // below finds nothing.
                GoldAddEffect goldAddEffect = parent.gameObject.AddComponent<GoldAddEffect>();
                Text goldText = FindFirst("VicGoldBtn/VicGoldText").GetComponent<Text>();
                if (null != goldText)
                {
                    int curGold = Model<MyUserData>.Instance.Gold;
                    goldAddEffect.ShowEffect(curGold, curGold + gold, goldText);
                }
            }
        }
    }
}
