/*
 * Runs the dressing screen, where the player previews, equips and buys Hat, Face, Knife and
 * Character items, buys a lottery draw, or watches an ad for gold. InitView wires the buttons,
 * creates the knife and character controllers on the shared "Doll" transform and builds the shop.
 * Each page toggle sets CurrentSelectType and rebuilds the item list. InitSkinItemInfo turns that
 * type's database entries into _data with the equipped item first, and InitSelect hands _data to
 * ScrollSelectItem, which calls UpdateSkinRect for each node. Clicks go through EquipInDressView,
 * which shows either the character doll or the knife.
 */
using Assets.SimpleLocalization;
using com.puzzle.minigame.bases;
using com.puzzle.minigame.CatActor;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.framework.view;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.model;
using com.puzzle.minigame.tools;
using Controller.Dressing;
using GameItem;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static com.puzzle.minigame.framework.models.Model<LayerManager>;

namespace com.puzzle.minigame.views
{
    public class DressingView : BaseView<DressingView>
    {
        // 服饰类型
        private Dictionary<ItemType, Toggle> _pageToggleGroup;
        private ScrollRect _mainSr;
        private Button _backBtn;
        private Transform _viewRoot;
        private Text _costText;
        /// <summary>
        /// Set when a lottery purchase succeeds and cleared by InitShop. While it is set, the buy
        /// button does nothing, so the one-second wait before the lottery cannot be paid for twice.
        /// </summary>
        private bool _readyIntoLottery = false;
        private Button _pageLeftBtn;
        private Button _pageRightBtn;

        private Dictionary<BasicGameItemsData, Text> _totalItemTextDictionary;
        // 上一次选择的物品
        private ItemType _lastSelectType = ItemType.Hat;
        // 当前选择处于的物品
        public ItemType CurrentSelectType = ItemType.Hat;
        // 是否处于初始化状态
        private bool isInit = true;
        private List<DressingData> _data = new List<DressingData>();

        /// <summary>
        /// Localization key for the page title. It keeps its previous value when the selected type
        /// has no case in UpdateTopic.
        /// </summary>
        public string showTopic = string.Empty;

        #region 换物品的领域Controller
        /// <summary>
        /// Both controllers are built on the same "Doll" transform, so showing one first clears the
        /// other.
        /// </summary>
        private IChangeWearHander m_changeKnifeCtr;
        private IChangeWearHander m_changeCharacterCtr;
        private ChangeItemCtr m_changeItemCtr;
        #endregion

        public DressingView()
        {
        }

        public override ViewType View
        {
            get { return ViewType.DressingView; }
        }

        public override void OnDestroyInstance()
        {

        }

        public override void OnCreateInstance()
        {
        }

        public override void CloseView()
        {
            base.CloseView();
            // The lists are dropped here; InitSkinItemInfo makes a new _data when the view is
            // built again.
            _totalItemTextDictionary = null;
            _pageToggleGroup = null;
            _data = null;
            CSVTools.instance.WriteFile();

            // Skin IDs queued by ChangeCharacterCtr and not yet applied are discarded when the
            // view closes.
            Model<MyUserData>.Instance.EquippingBuffer.Clear();
            // These removals pair with the subscriptions at the end of InitView, so reopening the
            // view does not add a second handler.
            NewEventManager.OnOpenShopEvent -= OnShopOpen;
            NewEventManager.OnCloseShopEvent -= OnShopClose;
        }

        /// <summary>
        /// Hides the whole view while the shop is open, and OnShopClose shows it again. Both do
        /// nothing before the view root exists.
        /// </summary>
        public void OnShopOpen()
        {
            if (null == ViewRoot)
            {
                return;
            }
            ViewRoot.SetActive(false);
        }

        public void OnShopClose()
        {
            if (null == ViewRoot)
            {
                return;
            }
            ViewRoot.SetActive(true);
        }

        /// <summary>
        /// Restores the page saved by CallLotteryFunction, so returning from the lottery reopens
        /// it. InitShop must run after the controllers are created, because the page toggle it
        /// turns on uses them.
        /// </summary>
        protected override void InitView()
        {
            // 初始化上一次选中物品
            CurrentSelectType = _lastSelectType;
            // 展示界面
            PopView();

            _viewRoot = ViewRoot.transform;

            Transform doll = _viewRoot.Find("Doll");
            m_changeKnifeCtr = new ChangeKnifeCtr(doll);
            m_changeCharacterCtr = new ChangeCharacterCtr(doll);
            m_changeItemCtr = new ChangeItemCtr(CheckCurrentCharacter);

            _backBtn = _viewRoot.Find("Back").GetComponent<Button>();
            // Back returns to the main view. ClickBuyRewardBtn disables this button once a lottery
            // purchase succeeds.
            _backBtn.onClick.AddListener(() =>
            {
                CloseView();
                CSharpSingletion<EventManager>.Instance.OpenView(ViewType.MainView);
            });

            _mainSr = _viewRoot.Find("Page/AllSkinRect").GetComponent<ScrollRect>();

            _viewRoot.Find("Stage/Buy").GetComponent<Button>().onClick.AddListener(ClickBuyRewardBtn);
            // The reward button shows the configured free-coin amount, which is the same value
            // OnWatchedFreeCoinAd adds.
            _viewRoot.Find("Stage/Reward/Gold/Text").GetComponent<Text>().text
                = ConfigSettings.Configs.instance.shopSetting.DressingViewFreeCoin.ToString();

            AdaptScreen();

            _pageLeftBtn = _viewRoot.Find("Page/LeftBtn").GetComponent<Button>();
            _pageLeftBtn.onClick.AddListener(Scroll2Left);

            _pageRightBtn = _viewRoot.Find("Page/RightBtn").GetComponent<Button>();
            _pageRightBtn.onClick.AddListener(Scroll2Right);


            RewardButton rewardBtn = _viewRoot.Find("Stage/Reward").GetComponent<RewardButton>();
            if (null != rewardBtn)
            {
                rewardBtn.CallBackReward += OnWatchedFreeCoinAd;
            }
            else
            {
                Debug.LogError("[DressingView]Lose Reward 组件");
            }
            GoldBtn.UpdateTexts();
            Model<MyUserData>.Instance.CheckItemsVisible();
            //  商店初始化
            InitShop();


            // Subscribed last; CloseView removes them.
            NewEventManager.OnOpenShopEvent += OnShopOpen;
            NewEventManager.OnCloseShopEvent += OnShopClose;

            isInit = false;
        }

        private void ClickBuyRewardBtn()
        {
            if (_readyIntoLottery)
            {
                return;
            }

            // The price depends on the selected page. The prize is drawn before any gold is taken,
            // so a null prize returns without charging.
            int cost = Utils.GetCost(instance.CurrentSelectType);
            if (Model<MyUserData>.Instance.Gold >= cost)
            {
                var item = LotteryView.instance.InitBonus();
                if (item == null)
                {
                    return;
                }

                // ReleaseGold reports whether the gold was taken. Only on success is the view
                // locked and the lottery scheduled.
                bool success = Model<MyUserData>.Instance.ReleaseGold(cost,
                    new CoinPainForArgs(cost, PainFor.GameItem, item.ID), GoldBtn.GetInstanceInScene().textCompoent);
                if (success)
                {
                    _readyIntoLottery = true;
                    _backBtn.enabled = false;
                    GoldBtn.GetInstanceInScene().ShowGoldTextEffect(cost);

                    // Invoke finds the method by this string, so it must match the name
                    // CallLotteryFunction. The lottery opens one second later.
                    Invoke("CallLotteryFunction", 1f);
                }
            }
            else
            {
                CSharpSingletion<EventManager>.Instance.OpenNotify(new NotificationOpenArgs(NotificationViewOpenType.NoCoin));
            }
        }

        private void CallLotteryFunction()
        {
            CloseView();
            // Saved after CloseView so the next InitView reopens this page.
            _lastSelectType = CurrentSelectType;
            CSharpSingletion<EventManager>.Instance.OpenView(ViewType.LotteryView);
        }

        private void OnWatchedFreeCoinAd()
        {
            DebugTools.LogError("[DressingView]Get Free coin");
            // The old total is read before AddGold so the effect can count up from it. For
            // example, with 100 gold and a free coin of 50, it runs from 100 to 150.
            float lastGoldNum = Model<MyUserData>.Instance.Gold;
            int rvFreeCoin = ConfigSettings.Configs.instance.shopSetting.DressingViewFreeCoin;
            Model<MyUserData>.Instance.AddGold(rvFreeCoin,
                  new CoinGetArgs(rvFreeCoin, FromType.Rewarded,
                  ViewType.ShopView));
            CSVTools.instance.WriteFile();
            _viewRoot.Find("Stage/Reward").GetComponent<GoldAddEffect>().ShowEffect(lastGoldNum, Model<MyUserData>.Instance.Gold, GoldBtn.GetInstanceInScene().textCompoent);
        }

        private void UpdateTopic()
        {
            Transform topic = _viewRoot.Find("Page/Topic");
            if (null == topic)
            {
                Debug.LogError("DressingView not find TopicNode");
                return;
            }

            // Any existing LocalizedText is replaced by a new one. DestroyImmediate removes the
            // old component at once, so the GetComponent below finds the new component and not one
            // still waiting for deferred destruction.
            if (null == topic.gameObject.GetComponent<LocalizedText>())
            {
                topic.gameObject.AddComponent<LocalizedText>();
            }
            else
            {
                Object.DestroyImmediate(topic.gameObject.GetComponent<LocalizedText>());
                topic.gameObject.AddComponent<LocalizedText>();
            }
            switch (CurrentSelectType)
            {
                case ItemType.Character:
                    {
                        showTopic = "Dressing.Role";
                        break;
                    }
                case ItemType.Face:
                    {
                        showTopic = "Dressing.Glasses";
                        break;
                    }
                case ItemType.Hat:
                    {
                        showTopic = "Dressing.Hat";
                        break;
                    }
                case ItemType.Knife:
                    {
                        showTopic = "Dressing.Weapon";
                        break;
                    }
                default:
                    break;
            }

            if (showTopic != null)
            {
                topic.gameObject.GetComponent<LocalizedText>().LocalizationKey = showTopic;
            }
        }

        private void InitShop()
        {
            _readyIntoLottery = false;
            // The toggles are wired and the remembered page's toggle is turned on first, then the
            // list is built for that page.
            AddPageListener();
            InitSkinItemInfo(_lastSelectType);
            // The weapon page shows only the knife effect, which its page toggle has put on.
            if (_lastSelectType != ItemType.Knife)
            {
                m_changeCharacterCtr.ChangeWear(-1);
            }
        }


        private void InitSelect()
        {
            // The scroll is sized to the entry count of _data. When it has created its nodes, each
            // one is filled.
            ScrollSelectItemInitArgs args = new ScrollSelectItemInitArgs(_mainSr.content, _data.Count);
            args.OnInitFinish = (sRects) =>
             {
                 foreach (SkinRect each in sRects)
                 {
                     UpdateSkinRect(each);
                 }
             };

            _viewRoot.Find("Stage/Buy/Gold/Text").GetComponent<Text>().text = Utils.GetCost(CurrentSelectType).ToString();

            ScrollSelectItem scrollItem = _mainSr.gameObject.GetComponent<ScrollSelectItem>();
            // The node-turn handler is subscribed only when the component is first added, so
            // calling this again does not register it twice.
            if (null == scrollItem)
            {
                scrollItem = _mainSr.gameObject.AddComponent<ScrollSelectItem>();
                scrollItem.OnSkinNodeTurn += UpdateSkinRect;
            }

            scrollItem.Init(args);
        }

        private void UpdateSkinRect(SkinRect node)
        {
            int myId = node.Id;
            // Node IDs index _data, and a node past either end is hidden.
            if (myId < 0 || myId >= _data.Count)
            {
                node.gameObject.SetActive(false);
                return;
            }
            else
            {
                node.gameObject.SetActive(true);
            }
            Button lBtn = node.InitBtn(_data[myId]);
            InitBtn(lBtn, _data[myId]);
            // Only node 1 skips the arrow update; for every other node HideBtn runs, so the last
            // node updated sets the arrows. For example, with 5 entries, node 0 hides the left
            // arrow and node 4 hides the right one.
            if (myId < 2 && myId > 0)
            {
                return;
            }
            HideBtn(myId);
        }

        private void HideBtn(int id)
        {
            var node = GameObject.Find("DressingView_ui/Page");
            if (node != null)
            {
                var leftButton = node.transform.Find("LeftBtn").gameObject;
                var rightButton = node.transform.Find("RightBtn").gameObject;
                if (leftButton != null && rightButton != null)
                {
                    leftButton.SetActive(id != 0);
                    rightButton.SetActive(id != (_data.Count - 1));
                }
            }
        }


        private void AddPageListener(string nodeName, ItemType selectType)
        {
            // Toggles are found by name under Page/OnSelect; a missing node leaves that page
            // unwired.
            Transform onSelectNode = _viewRoot.Find($"Page/OnSelect/" + nodeName);
            if (null == onSelectNode)
            {
                return;
            }
            if (null == _pageToggleGroup)
            {
                _pageToggleGroup = new Dictionary<ItemType, Toggle>();
            }
            Toggle toggle = onSelectNode.GetComponent<Toggle>();
            toggle.onValueChanged.AddListener((bool isSelect) =>
            {
                UpdateSelectPage(selectType, isSelect);
            });
            // Each call adds a listener to the toggle, but the dictionary keeps only the first
            // toggle registered for a type.
            if (!_pageToggleGroup.ContainsKey(selectType))
            {
                _pageToggleGroup.Add(selectType, toggle);
            }
        }

        private void UpdateSelectPage(ItemType selectType, bool isSelect)
        {
            // The type is written for both select and deselect events, but the page is rebuilt
            // only on select.
            instance.CurrentSelectType = selectType;

            if (isSelect)
            {
                OnPageOpen(selectType);
                InitSkinItemInfo(selectType);
            }
            
            RedPointTools.ForceUpdateOnce();
        }

        private void OnPageOpen(ItemType selectType)
        {
            // The knife and the character doll share one parent, so opening a page clears the
            // other one before showing its own.
            if (selectType == ItemType.Knife)
            {
                m_changeCharacterCtr.ClearWear();
                ChangeKnife();
            }
            else
            {
                m_changeKnifeCtr.ClearWear();
                m_changeCharacterCtr.ChangeWear(-1);
            }
        }

        private void AddPageListener()
        {
            AddPageListener("Hat", ItemType.Hat);
            AddPageListener("Glass", ItemType.Face);
            AddPageListener("Knife", ItemType.Knife);
            AddPageListener("Character", ItemType.Character);

            // Turning on the remembered page's toggle fires its listener, which opens that page.
            // This lookup needs that page's node to have been found above.
            _pageToggleGroup[instance._lastSelectType].isOn = true;
        }

        /// <summary>
        /// Rebuilds the list after a purchase. On pages other than the weapon page the knife is
        /// cleared and the doll is left as it is.
        /// </summary>
        public void RefreshView(bool resetSelectPage)
        {
            InitSkinItemInfo(CurrentSelectType);

            if (CurrentSelectType != ItemType.Knife)
            {
                m_changeKnifeCtr.ClearWear();
            }
            else
            {
                ChangeKnife();
            }
        }

        private void InitSkinItemInfo(ItemType getType)
        {
            UpdateTopic();

            List<BasicGameItemsData> items = Utils.ItemDataBase.SearchByItemType(getType);
            // A null result leaves _data and the scroll list from the previous page unchanged.
            if (items == null)
            {
                return;
            }
            _data = new List<DressingData>();

            // 将当前装备的皮肤放在第一个
            var sortedItems = items.OrderBy(x => -x.state.itemNumber);
            // Items are sorted by descending itemNumber, since the key is negated, and the
            // equipped item is held back and inserted at index 0. For example, numbers 3, 1 and 5
            // with the item of 1 equipped give the order 1, 5, 3.
            List<BasicGameItemsData> orderedItems = new List<BasicGameItemsData>();
            BasicGameItemsData quipping = null;
            foreach (BasicGameItemsData each in sortedItems)
            {
                // The Contains check skips an item that is already in the list.
                if (!orderedItems.Contains(each))
                {
                    if (Model<MyUserData>.Instance.IsEquipping(each))
                    {
                        quipping = each;
                    }
                    else
                    {
                        orderedItems.Add(each);
                    }
                }
            }
            if (null != quipping)
            {
                orderedItems.Insert(0, quipping);
            }
            foreach (BasicGameItemsData each in orderedItems)
            {

                Sprite icon = null;
                bool equipping = false;
                switch (each.Type)
                {
                    case GameItemClassType.Character:
                        CharacterData cData = (CharacterData)each;
                        icon = PoolManager.instance.LoadSkin<Sprite>(each.resourcesName, E_imgPathType.headIcon);
                        // A character or knife entry counts as equipped when it equals the user's
                        // current one; a dress entry counts when any slot holds it.
                        equipping = Model<MyUserData>.Instance.Character == cData;
                        break;
                    case GameItemClassType.Dress:
                        SkinData skinData = (SkinData)each;
                        icon = SkinData.LoadIcon(each);
                        equipping = Model<MyUserData>.Instance.EquippingSkins.ContainsValue(skinData);
                        break;
                    case GameItemClassType.KnifeLight:
                        icon = KnifeLightData.LoadIcon(each);
                        equipping = Model<MyUserData>.Instance.KnifeLight == (KnifeLightData)each;
                        break;
                    default:
                        break;
                }

                // The cost is truncated to int, so 12.7 becomes 12.
                float cost = Utils.GetEquipCost(each);
                _data.Add(new DressingData(each, (int)cost, icon, equipping));
            }
            InitSelect();
        }

        private void InitBtn(Button btn, DressingData dressing)
        {
            if (null == btn)
            {
                Debug.LogError("Dressing error: InitBtn: no btn");
                return;
            }
            btn.gameObject.SetActive(true);

            // The button equips the item when it is unlocked, or for any item when the user is VIP
            // and VIPFreeRole is not -1.
            if (dressing.unlock || (Model<MyUserData>.Instance.IsVip && ConfigSettings.Configs.instance.gameSetting.VIPFreeRole != -1))
            {
                btn.onClick.AddListener(() =>
                {
                    BasicGameItemsData btnData = dressing.LinkData;
                    bool isEquipping = Model<MyUserData>.Instance.IsEquipping(btnData);
                    if (isEquipping)
                    {
                        // Clicking an equipped item swaps it for its type's default. A character
                        // with no default is unequipped and the doll is rebuilt from the current
                        // character. Whenever there is no default, btnData becomes null and
                        // EquipInDressView below does nothing.
                        BasicGameItemsData defaultData = BasicGameItemsData.GetDefault<BasicGameItemsData>(btnData.Type);
                        if (null == defaultData && btnData.Type == GameItemClassType.Character)
                        {
                            Model<MyUserData>.Instance.UnEquipSkin(btnData.ID);
                            m_changeKnifeCtr.ClearWear();
                            m_changeCharacterCtr.ChangeWear(-1);
                        }
                        btnData = defaultData;
                    }
                    EquipInDressView(true, btnData);
                    // Every active node re-reads its equipped state after the change.
                    SkinRect[] nodes = SkinRect.GetAllActive();
                    foreach (SkinRect each in nodes)
                    {
                        each.UpdateItemByEquip();
                    }

                });
            }
            else
            {
                switch (dressing.LinkData.itemJurisdiction)
                {
                    case ItemJurisdictionBelone.VIP:
                        btn.onClick.AddListener(() =>
                        {
                            CSharpSingletion<EventManager>.Instance.OpenView(ViewType.SubscriptionView);
                        });
                        break;
                    // Items won by level progress cannot be bought here, so their button is
                    // hidden.
                    case ItemJurisdictionBelone.LevelAchieve:
                        btn.gameObject.SetActive(false);
                        break;
                    case ItemJurisdictionBelone.Simple:
                        btn.onClick.AddListener(() =>
                        {
                            // Buying takes the gold, adds one copy, equips it and rebuilds the
                            // list so the node shows the item as owned.
                            int cost = (int)Utils.GetEquipCost(dressing.LinkData);
                            if (Model<MyUserData>.Instance.Gold >= cost)
                            {
                                Model<MyUserData>.Instance.ReleaseGold(cost, new CoinPainForArgs(cost, PainFor.GameItem, dressing.LinkData.ID));
                                Model<MyUserData>.Instance.AddItem(new ItemGetArgs(1, dressing.LinkData, FromType.PaidGold, ViewType.DressingView));
                                Model<MyUserData>.Instance.EquipItem(dressing.LinkData);
                                RefreshView(resetSelectPage: false);
                            }
                            else
                            {
                                CSharpSingletion<EventManager>.Instance.OpenNotify(new NotificationOpenArgs(NotificationViewOpenType.NoCoin));
                            }
                        });
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Does nothing while the view is closed. With save false the item is only previewed; with
        /// save true the user's choice is also stored.
        /// </summary>
        public void EquipInDressView(bool save, BasicGameItemsData btnData)
        {
            if (!isOpenView)
            {
                return;
            }
            if (null != btnData)
            {

                switch (btnData.Type)
                {
                    case GameItemClassType.Character:
                        m_changeKnifeCtr.ClearWear();
                        // The controller keeps the data of the ID it just built, so GetCurrentWear
                        // below reads the new character and not the stored one.
                        m_changeCharacterCtr.ChangeWear(btnData.ID);
                        // 獲取當前, 新的角色
                        CharacterData data = m_changeCharacterCtr.GetCurrentWear<CharacterData>();
                        if (save)
                        {
                            Model<MyUserData>.Instance.ChangeCharacter(data.ID);
                        }
                        break;
                    case GameItemClassType.Dress:
                        WearInDressingView(btnData);
                        if (save)
                        {
                            Model<MyUserData>.Instance.EquipSkin(btnData.ID);
                        }
                        break;
                    case GameItemClassType.KnifeLight:
                        KnifeLightData knife = (KnifeLightData)btnData;
                        m_changeCharacterCtr.ClearWear();
                        m_changeKnifeCtr.ChangeWear(knife);
                        if (save)
                        {
                            Model<MyUserData>.Instance.KnifeLight = knife;
                            // The effect controller is refreshed after the user's knife changes.
                            KnifeEffectController.instance.UpdateKnife();
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        private void ChangeKnife()
        {
            // 获取模型
            m_changeKnifeCtr.ChangeWear(Model<MyUserData>.Instance.KnifeLight);
        }

        private void WearInDressingView(BasicGameItemsData data)
        {
            // 猫的模型
            #region 尝试换装
            Character cat = m_changeCharacterCtr.GetCurrentWear<GameObject>().GetComponent<Character>();

            // The skin goes on the Character component of the current doll, and only if
            // CheckCurrentCharacter returns true.
            m_changeItemCtr.ChangeWear(data as SkinData, cat);
            #endregion
        }

        /// <summary>
        /// Rebuilds the current character's doll when none exists, for example after the weapon
        /// page cleared it. Returns false when the doll has no Character component.
        /// </summary>
        public bool CheckCurrentCharacter()
        {
            bool successCheckIsCharacterDataExit = true;

            // 检查是否没有换过，还是关卡中途调出changeView
            if (null == m_changeCharacterCtr.GetCurrentWear<GameObject>())
            {
                m_changeCharacterCtr.ChangeWear(-1);
            }

            // 獲取當前角色
            Character cat = m_changeCharacterCtr.GetCurrentWear<GameObject>().GetComponent<Character>();
            if (null == cat)
            {
                Debug.LogError($"DressingView WearInDressingView not find cat");
                successCheckIsCharacterDataExit = false;
            }
            return successCheckIsCharacterDataExit;
        }

        #region 页面左右滑动
        // 页面滑动动画
        void ScrollAnimation(bool isRight = true)
        {
            // Each arrow tap moves the content by 286 units. Right subtracts, so an x of 0 becomes
            // -286, and left adds it back.
            RectTransform content = GameObject.Find("DressingView_ui/Page/AllSkinRect/Viewport/Content").GetComponent<RectTransform>();
            if (isRight)
            {
                content.anchoredPosition = new Vector2(content.anchoredPosition.x - 286, content.anchoredPosition.y);
            }
            else
            {
                content.anchoredPosition = new Vector2(content.anchoredPosition.x + 286, content.anchoredPosition.y);
            }
        }
        private void Scroll2Right()
        {
            ScrollAnimation(true);
        }
        private void Scroll2Left()
        {
            ScrollAnimation(false);
        }

        #endregion


        /// <summary>
        /// 适配窗口大小
        /// </summary>
        private void AdaptScreen()
        {

            // For a screenPer of 3, the page and stage are drawn at 90% scale; other values leave
            // them unchanged.
            if (Adaptation.screenPer == 3)
            {
                _viewRoot.Find("Page").GetComponent<RectTransform>().localScale = new Vector3(0.9f, 0.9f, 0.9f);
                _viewRoot.Find("Stage").GetComponent<RectTransform>().localScale = new Vector3(0.9f, 0.9f, 0.9f);
            }
        }
    }
}
