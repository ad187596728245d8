/*
 * Turns game, economy and purchase events into analytics calls on an EventController, with small
 * argument classes carrying each event's data. StatisticsTools is a singleton. Its InitTools waits
 * for CSVTools to report ready, adds the controller to its own GameObject, waits for that
 * controller to initialize, and only then sets the flag that most handlers check. Handlers called
 * before that return without logging. Level, page and chapter numbers in event names are moved
 * into a 10000-based range, and JSON bodies come from GetDictionaryJson. OnOpenApp reads the
 * spending total that OnPurchaseSuccess adds to in the user data.
 */
using Assets.Script.DailyAttendance;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.model;

namespace com.puzzle.minigame.manager
{
    /// <summary>
    /// OnAchievement passes param through TransPage, which adds 10001 to it to form a chapter
    /// number.
    /// </summary>
    public class AchievementArgs
    {
        public AchievementType type;
        public int param;

        public AchievementArgs(AchievementType type, int param)
        {
            this.type = type;
            this.param = param;
        }
    }


    /// <summary>
    /// The meaning of painForParam depends on painFor. OnReleaseCoin logs it as a bonus type for
    /// GameItem, and adds 10000 to it to name a chapter for UnlockPage.
    /// </summary>
    public class CoinPainForArgs
    {
        public int cost;
        public PainFor painFor;
        public int painForParam;

        public CoinPainForArgs(int cost, PainFor painFor, int painForParam)
        {
            this.cost = cost;
            this.painFor = painFor;
            this.painForParam = painForParam;
        }
    }

    /// <summary>
    /// OnGetCoin uses fromType to label the grant as free, rewarded or paid. It uses getView to
    /// pick the victory-view spin source or the daily-gift source.
    /// </summary>
    public class CoinGetArgs
    {
        public int value;
        public FromType fromType;
        public ViewType getView;

        public CoinGetArgs(int value, FromType fromType, ViewType getView)
        {
            this.value = value;
            this.fromType = fromType;
            this.getView = getView;
        }
    }

    public class ItemGetArgs
    {
        public int number;
        public int countDown;
        public GameItem.BasicGameItemsData itemData;
        public FromType fromType;
        public ViewType getView;

        public ItemGetArgs(int number, GameItem.BasicGameItemsData itemData, FromType fromType, ViewType getView, int countDown = -1)
        {
            this.number = number;
            this.countDown = countDown;
            this.itemData = itemData;
            this.fromType = fromType;
            this.getView = getView;
        }

        /// <summary>
        /// Returns UNKNOWN for missing item data instead of passing null to Utils.ItemTypeConvert.
        /// OnGetItem still reads itemData.ID before using this, so it needs non-null data.
        /// </summary>
        public ItemType itemType
        {
            get
            {
                if (itemData == null) return ItemType.UNKNOWN;
                return Utils.ItemTypeConvert(itemData);
            }
        }
    }

    /// <summary>
    /// painMoney is added to the user's PainHistory. coin matters only when its value is nonzero.
    /// product, when present, supplies the receipt and local price for the purchase event.
    /// </summary>
    public class PurchaseArgs
    {
        public ButtonType clickFrom;
        public float painMoney;
        public CoinGetArgs coin;
        public UnityEngine.Purchasing.Product product;
        public EventConfigJsonItemType itemTypeForStatisEvent;

        public PurchaseArgs(ButtonType clickFrom, float painMoney, CoinGetArgs coin, UnityEngine.Purchasing.Product product, EventConfigJsonItemType itemTypeForStatisEvent)
        {
            this.clickFrom = clickFrom;
            this.painMoney = painMoney;
            this.coin = coin;
            this.product = product;
            this.itemTypeForStatisEvent = itemTypeForStatisEvent;
        }
    }




    /// <summary>
    /// Adds an EventController to its own GameObject and forwards events to it. _enable holds most
    /// handlers back until that controller reports it is initialized.
    /// </summary>
    public class StatisticsTools : com.puzzle.minigame.bases.MonoSingleton<StatisticsTools>
    {
        private EventController _eventController;

        /// <summary>
        /// Becomes true only at the end of IInitTools. Handlers that check it return at once while
        /// it is false.
        /// </summary>
        private bool _enable;

        protected override void DisInit()
        {

        }

        protected override void Init()
        {

        }

        public bool IsReady
        {
            get
            {
                return this._enable;
            }
        }
        
        /// <summary>
        /// Each call runs IInitTools again and adds another EventController component.
        /// </summary>
        public void InitTools()
        {
            Utils.StartCoroutine(IInitTools());
        }

        /// <summary>
        /// The order matters. The controller is added only after CSVTools is ready, and _enable is
        /// set only after the controller reports success, so earlier events are dropped rather than
        /// sent to an unready controller.
        /// </summary>
        private System.Collections.IEnumerator IInitTools()
        {
            yield return new UnityEngine.WaitUntil(() =>
            {
                return com.puzzle.minigame.tools.CSVTools.IsReady;
            });

            this._eventController = gameObject.AddComponent<EventController>();

            yield return new UnityEngine.WaitUntil(() =>
            {
                return this._eventController.IsInitSuccessful();
            });

            this._enable = true;
        }


        /// <summary>
        /// Writes custom dimension slot 2, while OnOpenApp uses slot 1 for the spending tier. There
        /// is no _enable check here, so InitTools must already have created _eventController.
        /// </summary>
        public void SetCustomDimension(string dimension)
        {
            DebugTools.LogError("++++++++++ set Dimension");

            this._eventController.SetCustomDimension(2, dimension);
        }

        /// <summary>
        /// Fills a dictionary from the pairs in order and serializes it with JsonTools. A repeated
        /// key makes Dictionary.Add throw ArgumentException.
        /// </summary>
        public static string GetDictionaryJson(params System.Collections.Generic.KeyValuePair<string, string>[] values)
        {

            System.Collections.Generic.Dictionary<string, string> dic = new System.Collections.Generic.Dictionary<string, string>();

            foreach (System.Collections.Generic.KeyValuePair<string, string> pair in values)
            {
                dic.Add(pair.Key, pair.Value);
            }

            return JsonTools.Serialize(dic);
        }

        /// <summary>
        /// Adds 10001 to the current chapter index, so index 0 gives 10001 and index 4 gives 10005.
        /// </summary>
        int GetLevel
        {
            get
            {
                return Model<MyUserData>.Instance.UserNowChapterIndex + 1 + 10000;
            }
        }


        /// <summary>
        /// Same shift for the current page index: page index 2 gives 10003.
        /// </summary>
        int GetPage
        {
            get
            {
                return Model<MyUserData>.Instance.UserNowPageIndex + 1 + 10000;
            }
        }

        /// <summary>
        /// Same shift for a page index the caller supplies, used by OnAchievement.
        /// </summary>
        int TransPage(int pageIndex)
        {
            return pageIndex + 1 + 10000;
        }



        /// <summary>
        /// Finds the cost string of the product whose type is Subscribe and sends it as af_revenue
        /// on an Unsubscribe event.
        /// </summary>
        public void OnCancel()
        {
            if (!this._enable)
            {
                return;
            }

            var cost = Utils.GetCost((p) =>
            {
                return p.type == ConfigSettings.ProductType.Subscribe;
            });

            var revenue = GetDictionaryJson(new System.Collections.Generic.KeyValuePair<string, string>
                ("af_revenue", cost));

            this._eventController.LogEvent("Unsubscribe", revenue);
        }


        /// <summary>
        /// Sends First_open only when firstOpen is true. On every call it then sorts the lifetime
        /// spend from PainHistory into custom dimension slot 1.
        /// </summary>
        public void OnOpenApp(bool firstOpen)
        {
            if (!this._enable)
            {
                return;
            }


            if (firstOpen)
            {
                this._eventController.LogEvent("First_open", string.Empty);
            }

            var historyPaidMoney = Model<MyUserData>.Instance.PainHistory;
            // A negative total is clamped to 0, so it falls into FreeUser.
            historyPaidMoney = UnityEngine.Mathf.Max(0.0f, historyPaidMoney);

            // Tiers are checked in rising order and the first match wins; each tier includes its
            // upper price. For example, 0.99 gives 0.99User, 4.99 gives 1-4.99User, and 25 gives
            // RichUser.
            if (historyPaidMoney == 0)
            {
                // An exact comparison with 0, so any positive amount, however small, goes to a
                // paid tier.
                this._eventController.SetCustomDimension(1, "FreeUser");
            }
            else if (historyPaidMoney <= 0.99f)
            {
                this._eventController.SetCustomDimension(1, "0.99User");
            }
            else if (historyPaidMoney <= 4.99f)
            {
                this._eventController.SetCustomDimension(1, "1-4.99User");
            }
            else if(historyPaidMoney <= 9.99f)
            {
                this._eventController.SetCustomDimension(1, "5-9.99User");
            }
            else if (historyPaidMoney <= 19.99f)
            {
                this._eventController.SetCustomDimension(1, "10-19.99User");
            }
            else
            {
                this._eventController.SetCustomDimension(1, "RichUser");
            }


        }

        public void OnOpenApp(string args)
        {
            if (!this._enable)
            {
                return;
            }



        }


        /// <summary>
        /// Sends Level_Max only on days 1 to 7 as counted by DayLapseFirstEnterGame. The name
        /// carries the day minus one and the furthest chapter index plus one, without the 10000
        /// shift, so day 3 at chapter index 9 gives Level_Max:2:10.
        /// </summary>
        public void OnSign(SignResultInfo curSignInfo)
        {
            if (!this._enable)
            {
                return;
            }

            var total = curSignInfo.SignTotalDay;
            var day = Utils.DayLapseFirstEnterGame();

            if (day > 0 && day <= 7)
            {
                var level = Model<MyUserData>.Instance.UserGoChapterIndex + 1;
                var eventType = "Level_Max";

                this._eventController.LogEvent(string.Format
                    ("{0}:{1}:{2}", eventType, day - 1, level), string.Empty);
            }
        }

        /// <summary>
        /// Only the shop, sale and daily-gift views are logged, and the shop view is logged under
        /// Coin1. Other views send nothing.
        /// </summary>
        public void OnOpenView(ViewType type)
        {
            if (!this._enable)
            {
                return;
            }

            switch (type)
            {
                case ViewType.ShopView:
                    this._eventController.LogEvent("Coin1:Show", string.Empty);
                    break;
                case ViewType.SaleView:
                    this._eventController.LogEvent("Subscribe:Show", string.Empty);
                    break;
                case ViewType.DailyGiftView:
                    this._eventController.LogEvent("DailyGift:Show", string.Empty);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 游戏过程中点击button
        /// </summary>
        public void OnButtonClick(ButtonType type)
        {
            if (!this._enable)
            {
                return;
            }

            string keyValue = string.Empty;

            switch (type)
            {
                case ButtonType.ShopFreeCoin:
                    this._eventController.LogEvent("FreeCoin:Click", string.Empty);
                    break;

                // A hint click is sent twice. One event has the level in its name, such as
                // Hint:Normal:Level10003 at chapter index 2. The other is hint, with a JSON body
                // holding the level and the rewarded type.
                case ButtonType.LineHint:
                    DebugTools.LogError("[StatisticsTools]Click Hint");
                    this._eventController.LogEvent("Hint:Normal:Level" + GetLevel, string.Empty);

                    keyValue = GetDictionaryJson(new System.Collections.Generic.KeyValuePair<string, string>
                    ("af_level", "Normal" + GetLevel),
                    new System.Collections.Generic.KeyValuePair<string, string>("itemTypeForStatisEvent", EventConfigJsonItemType.rewarded.ToString()));

                    this._eventController.LogEvent("hint", keyValue);

                    break;
                case ButtonType.Subscribe:
                    keyValue = "Subscribe:Click";
                    this._eventController.LogEvent(keyValue, string.Empty);
                    break;

                case ButtonType.SpinLottery:
                    keyValue = "Spin:Click";
                    this._eventController.LogEvent(keyValue, string.Empty);
                    break;

                case ButtonType.Shop_Item1:
                    keyValue = "Coin1:Click";
                    this._eventController.LogEvent(keyValue, string.Empty);
                    break;

                case ButtonType.Shop_Item2:
                    keyValue = "Coin2:Click";
                    this._eventController.LogEvent(keyValue, string.Empty);
                    break;

                case ButtonType.Shop_Item3:
                    keyValue = "Coin3:Click";
                    this._eventController.LogEvent(keyValue, string.Empty);
                    break;

                case ButtonType.Shop_Item4:
                    keyValue = "Coin4:Click";
                    this._eventController.LogEvent(keyValue, string.Empty);
                    break;

                case ButtonType.Shop_Item5_Bundle:
                    keyValue = "Bundle:Click";
                    this._eventController.LogEvent(keyValue, string.Empty);
                    break;

                default:
                    break;
            }

            // Runs for every button, whether or not it was logged above. A non-empty price from
            // Utils.GetCost adds an af_initiated_checkout event with that price as revenue.
            string price = Utils.GetCost(type);

            if (price != string.Empty)
            {
                var revenue = GetDictionaryJson(new System.Collections.Generic.KeyValuePair<string, string>
                ("af_revenue", price));

                this._eventController.LogEvent("af_initiated_checkout", revenue);
            }
        }


        //玩家第一次玩的级别
        public void OnFirstGameEvent(GameEvent type, double parameter = 0)
        {
            if (!this._enable)
            {
                return;
            }

            // Uses the same 10001-based level as OnGameEvent, but sends named events and JSON
            // bodies instead of progression events.
            var currentLevel = this.GetLevel;

            string value = string.Empty;

            // The star count is read once here and shared by the Victory and Reset branches.
            var nowStar = Utils.GetNowStar();

            switch (type)
            {
                case GameEvent.Enter:
                    value = "UE:Normal:Level" + currentLevel;
                    this._eventController.LogEvent(value, string.Empty);
                    break;

                case GameEvent.Victory:
                    // parameter goes out as the event's numeric value, which the trailing note
                    // marks as time spent on the level.
                    this._eventController.LogEvent("StayTime:Normal:Level" + currentLevel, string.Empty, parameter);//闯关时长

                    this._eventController.LogEvent("RoleUse:" + Model<MyUserData>.Instance.Character.ID, string.Empty);

                    value = GetDictionaryJson(
                       new System.Collections.Generic.KeyValuePair<string, string>("af_level", "Normal" + currentLevel),
                       new System.Collections.Generic.KeyValuePair<string, string>("af_score", nowStar.ToString()),
                       new System.Collections.Generic.KeyValuePair<string, string>("coins", Model<MyUserData>.Instance.Gold.ToString()));

                    this._eventController.LogEvent("af_level_achieved", value);

                    break;



                // Reset is sent as level_failed, with the same level, star and coin fields as
                // af_level_achieved.
                case GameEvent.Reset:
                    value = GetDictionaryJson(
                         new System.Collections.Generic.KeyValuePair<string, string>("af_level", "Normal" + currentLevel),
                         new System.Collections.Generic.KeyValuePair<string, string>("af_score", nowStar.ToString()),
                         new System.Collections.Generic.KeyValuePair<string, string>("coins", Model<MyUserData>.Instance.Gold.ToString()));

                    this._eventController.LogEvent("level_failed", value);

                    break;
                default:
                    break;
            }
        }




        /// <summary>
        /// Sends each event two ways. One is a progression event with status 1, 2 or 3 for Enter,
        /// Victory and Reset, under the fixed chapter Normal10001 plus the current page and level.
        /// The other is a Level_Start, Level_Win or Level_Failed event carrying the days since
        /// first entry and the level number.
        /// </summary>
        public void OnGameEvent(GameEvent type, double parameter = 0)
        {
            if (!this._enable)
            {
                return;
            }

            var currentLevel = this.GetLevel;

            var chapter = "Normal";
            var chapter10001 = chapter + "10001";
            // With page index 0 and chapter index 4, page is Chapter10001 and level is Level10005.
            var page = "Chapter" + GetPage.ToString();
            var level = "Level" + currentLevel.ToString();

            var startDay = Utils.DayLapseFirstEnterGame();

            switch (type)
            {
                case GameEvent.Enter:
                    // Enter passes no parameter, unlike Victory and Reset, which forward the
                    // caller's value.
                    this._eventController.AddProgressionEventWithProgressionStatus(1, chapter10001, page, level);
                    this._eventController.LogEvent(string.Format("{0}:{1}:{2}",
                           "Level_Start", startDay.ToString(), currentLevel), string.Empty);

                    break;
                case GameEvent.Victory:
                    this._eventController.AddProgressionEventWithProgressionStatus(2, chapter10001, page, level, parameter);
                    this._eventController.LogEvent("RoleUse:" + Model<MyUserData>.Instance.Character.ID, string.Empty);
                    this._eventController.LogEvent(string.Format("{0}:{1}:{2}",
                           "Level_Win", startDay.ToString(), currentLevel), string.Empty);
                    break;
                case GameEvent.Reset:
                    this._eventController.AddProgressionEventWithProgressionStatus(3, chapter10001, page, level, parameter);
                    this._eventController.LogEvent(string.Format("{0}:{1}:{2}",
                        "Level_Failed", startDay.ToString(), currentLevel), string.Empty);

                    // The body matches what OnFirstGameEvent sends on Reset, with af_level set to
                    // Normal plus the level number, such as Normal10005.
                    var value = GetDictionaryJson(
                        new System.Collections.Generic.KeyValuePair<string, string>("af_level", chapter + currentLevel),
                        new System.Collections.Generic.KeyValuePair<string, string>("af_score", Utils.GetNowStar().ToString()),
                        new System.Collections.Generic.KeyValuePair<string, string>("coins", Model<MyUserData>.Instance.Gold.ToString()));

                    this._eventController.LogEvent("level_failed", value);

                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Clearing a page's last level and unlocking a page each log the page shifted by 10001, so
        /// param 0 gives Chapter10001. Other achievement kinds send nothing.
        /// </summary>
        public void OnAchievement(AchievementArgs args)
        {
            if (!this._enable)
            {
                return;
            }

            switch (args.type)
            {
                case AchievementType.OnClearPageLastLevel:
                    var completedPage = TransPage(args.param);
                    this._eventController.LogEvent("CptComplete:Normal:Chapter" + completedPage, string.Empty);
                    break;

                case AchievementType.UnlockNewPage:
                    var unlockedPage = TransPage(args.param);
                    this._eventController.LogEvent("CptUnlock:Normal:Chapter" + unlockedPage, string.Empty);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Only interstitial and reward-video ads are counted, as Inter:Show and RV:Show.
        /// </summary>
        public void OnShowVideo(AdType type)
        {
            if (!this._enable)
            {
                return;
            }

            switch (type)
            {
                case AdType.INTERSTITIAL:
                    this._eventController.LogEvent("Inter:Show", string.Empty);
                    break;

                case AdType.REWARDVIDEO:
                    this._eventController.LogEvent("RV:Show", string.Empty);
                    break;

                default:
                    break;
            }
        }


        /// <summary>
        /// Only the victory view logs Spin:Show. Other views send nothing.
        /// </summary>
        public void OnShowVideo(ViewType type)
        {
            if (!this._enable)
            {
                return;
            }

            switch (type)
            {
                case ViewType.VictoryView:
                    this._eventController.LogEvent("Spin:Show", string.Empty);
                    break;
                default:
                    break;
            }
        }



        /// <summary>
        /// Runs two separate switches, one on the source and one on the view, and then always sends
        /// Coins_achived with the source label and amount. A rewarded 50-coin grant in the victory
        /// view records a Spin source of 50 named Coin50, a Spin event tagged rewarded, and
        /// Coins_achived with rewarded and 50. It records no FreeCoin source.
        /// </summary>
        public void OnGetCoin(CoinGetArgs args)
        {
            if (!this._enable)
            {
                return;
            }

            string value = string.Empty;

            // A source not listed below leaves the label empty in Coins_achived.
            switch (args.fromType)
            {
                case FromType.Free:
                    value = EventConfigJsonItemType.free.ToString();
                    break;

                case FromType.Rewarded:
                    value = EventConfigJsonItemType.rewarded.ToString();
                    // A rewarded coin grant that comes from the victory view is recorded below as
                    // Spin, so only other views record it here as FreeCoin.
                    if (args.getView != ViewType.VictoryView)
                        this._eventController.AddResourceSourceEventWithFlowType("coin", args.value, "FreeCoin", "FreeCoin" + args.value);
                    break;

                case FromType.PaidMoney:
                    value = EventConfigJsonItemType.paid.ToString();
                    break;
            }

            switch (args.getView)
            {
                case ViewType.VictoryView:
                    if (args.fromType == FromType.Rewarded)
                    {
                        //不管广告概率，都看为一次事件
                        this._eventController.AddResourceSourceEventWithFlowType("coin", args.value, "Spin", "Coin" + args.value);
                         this._eventController.LogEvent("Spin",
                             GetDictionaryJson(new System.Collections.Generic.KeyValuePair<string, string>("itemTypeForStatisEvent", EventConfigJsonItemType.rewarded.ToString())));
                    }
                    else
                    {
                        this._eventController.LogEvent("Spin",
                             GetDictionaryJson(new System.Collections.Generic.KeyValuePair<string, string>("itemTypeForStatisEvent", EventConfigJsonItemType.free.ToString())));
                    }

                    break;

                // The daily gift records only a coin source named Daily plus the amount, such as
                // Daily30. It sends no separate event.
                case ViewType.DailyGiftView:
                    this._eventController.AddResourceSourceEventWithFlowType("coin", args.value, "DailyGift", "Daily" + args.value);
                    break;

                default:
                    break;
            }

            this._eventController.LogEvent("Coins_achived",
           GetDictionaryJson(new System.Collections.Generic.KeyValuePair<string, string>("itemTypeForStatisEvent", value),
               new System.Collections.Generic.KeyValuePair<string, string>("coins", args.value.ToString())));
        }

        /// <summary>
        /// GameItem spends go out as Coins_consume, with the parameter as bonus_type. UnlockPage
        /// spends become a coin sink event. Other purposes send nothing.
        /// </summary>
        public void OnReleaseCoin(CoinPainForArgs args)
        {
            if (!this._enable)
            {
                return;
            }

            switch (args.painFor)
            {
                case PainFor.GameItem:
                    this._eventController.LogEvent("Coins_consume",
                        GetDictionaryJson(new System.Collections.Generic.KeyValuePair<string, string>("bonus_type", args.painForParam.ToString()),
                        new System.Collections.Generic.KeyValuePair<string, string>("coins", args.cost.ToString())));
                    break;

                case PainFor.UnlockPage:
                    // Only 10000 is added here, not 10001 as in TransPage, so param 3 gives
                    // Chapter10003.
                    string value = (10000 + args.painForParam).ToString();
                    this._eventController.AddResourceSinkEventWithFlowType("coin", args.cost, "UnlockChapter", "Chapter" + value);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Draw costs are fixed per item kind in this method: 500 for a hat, 1000 for a face, 1500
        /// for a knife and 4000 for a character. These amounts are logged; they are not read from
        /// args.
        /// </summary>
        public void OnGetItem(ItemGetArgs args)
        {
            if (!this._enable)
            {
                return;
            }

            // itemData must not be null here, even though itemType guards against null.
            var itemId = args.itemData.ID;
            // -1 marks item kinds with no draw cost, and that skips the Coins_consume event below.
            int consumeCoin = -1;
            string reason = string.Empty;
            switch (args.itemType)
            {
                //帽子
                case ItemType.Hat:
                    consumeCoin = 500;
                    reason = "DrawHat";
                    this._eventController.AddResourceSinkEventWithFlowType("coin", 500, "DrawHat", "Hat" + itemId.ToString());
                    break;

                //眼镜
                case ItemType.Face:
                    consumeCoin = 1000;
                    reason = "DrawGlass";
                    this._eventController.AddResourceSinkEventWithFlowType("coin", 1000, "DrawGlass", "Glass" + itemId);
                    break;

                //刀具
                case ItemType.Knife:
                    consumeCoin = 1500;
                    reason = "DrawWeapon";
                    this._eventController.AddResourceSinkEventWithFlowType("coin", 1500, "DrawWeapon", "Weapon" + itemId);
                    break;

                //人物
                case ItemType.Character:
                    consumeCoin = 4000;
                    reason = "DrawRole";
                    this._eventController.AddResourceSinkEventWithFlowType("coin", 4000, "DrawRole", "Role" + itemId.ToString());
                    break;

                default:
                    break;
            }

            if (consumeCoin != -1)
            {
                this._eventController.LogEvent("Coins_consume",
                   GetDictionaryJson(new System.Collections.Generic.KeyValuePair<string, string>("bonus_type", reason),
                   new System.Collections.Generic.KeyValuePair<string, string>("coins", consumeCoin.ToString())));
            }

            // In the victory view, a rewarded item records a Spin source of 0 coins named Item and
            // a Spin event tagged rewarded. An item bought with gold records a Spin event tagged
            // free. Any other source sends nothing here.
            switch (args.getView)
            {
                case ViewType.VictoryView:
                    if (args.fromType == FromType.Rewarded)
                    {
                        //不管广告概率，都看为一次事件
                        this._eventController.AddResourceSourceEventWithFlowType("coin", 0, "Spin", "Item");
                        this._eventController.LogEvent("Spin",
                            GetDictionaryJson(new System.Collections.Generic.KeyValuePair<string, string>("itemTypeForStatisEvent", EventConfigJsonItemType.rewarded.ToString())));
                    }
                    else if (args.fromType == FromType.PaidGold)
                    {
                        this._eventController.LogEvent("Spin",
                            GetDictionaryJson(new System.Collections.Generic.KeyValuePair<string, string>("itemTypeForStatisEvent", EventConfigJsonItemType.free.ToString())));
                    }

                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Adds painMoney to PainHistory before any logging, even when product is null, so the next
        /// OnOpenApp spending tier includes this purchase.
        /// </summary>
        public void OnPurchaseSuccess(PurchaseArgs args)
        {
            if (!this._enable)
            {
                return;
            }

            //payment
            Model<MyUserData>.Instance.PainHistory += args.painMoney;

            switch (args.clickFrom)
            {
                // Each coin-pack button records a fixed coin amount and label. The amount in
                // args.coin is not used for this.
                case ButtonType.Shop_Item1:
                    this._eventController.LogEvent("Coin1:Purchase", string.Empty);
                    this._eventController.AddResourceSourceEventWithFlowType("coin", 900, "IAP", "0.99For900");
                    break;

                case ButtonType.Shop_Item2:
                    this._eventController.LogEvent("Coin2:Purchase", string.Empty);
                    this._eventController.AddResourceSourceEventWithFlowType("coin", 5000, "IAP", "4.99For5000");
                    break;

                case ButtonType.Shop_Item3:
                    this._eventController.LogEvent("Coin3:Purchase", string.Empty);
                    this._eventController.AddResourceSourceEventWithFlowType("coin", 11000, "IAP", "9.99For11000");
                    break;

                case ButtonType.Shop_Item4:
                    this._eventController.LogEvent("Coin4:Purchase", string.Empty);
                    this._eventController.AddResourceSourceEventWithFlowType("coin", 24000, "IAP", "19.99For24000");
                    break;

                case ButtonType.Shop_Item5_Bundle:
                    this._eventController.LogEvent("Bundle:Purchase", string.Empty);
                    this._eventController.AddResourceSourceEventWithFlowType("coin", 1000, "IAP", "Bundlefor1000");
                    break;

                // The subscription sends af_purchase with the product id, or an empty string when
                // product is null, and painMoney as revenue.
                case ButtonType.Subscribe:
                    this._eventController.LogEvent("af_purchase",
                        GetDictionaryJson(new System.Collections.Generic.KeyValuePair<string, string>("Iten:", args.product == null ? string.Empty : args.product.definition.id),
                       new System.Collections.Generic.KeyValuePair<string, string>("af_revenue", args.painMoney.ToString())));
                    break;

                default:
                    break;
            }


            // A second af_purchase goes out when the coin args carry a nonzero value. Its revenue
            // uses the invariant culture, so the decimal point is always a dot, as in 4.99.
            if (args.coin != null && args.coin.value != 0)
            {
                this._eventController.LogEvent("af_purchase",
                       GetDictionaryJson(new System.Collections.Generic.KeyValuePair<string, string>("af_revenue"
                       , args.painMoney.ToString(System.Globalization.CultureInfo.InvariantCulture))));
            }

            // Without a product there is no receipt, so the store purchase event is skipped after
            // the error is logged.
            if (args.product == null)
            {
                UnityEngine.Debug.LogError("[Statistics] Args No Product");
                return;
            }

            var json = args.product.receipt;
            // The receipt's Payload field holds another JSON string, so it is parsed a second
            // time. The inner object supplies the json and signature fields sent below.
            var node = SimpleJSON.JSON.Parse((string)SimpleJSON.JSON.Parse(json)["Payload"]);

            // The store name is fixed as google_play. The local price is sent in cents, the int
            // amount of the purchase event, so 4.99 is sent as 499.
            this._eventController.LogPurchaseEvent(args.product.metadata.isoCurrencyCode,
                (int)(args.product.metadata.localizedPrice * 100), args.itemTypeForStatisEvent.ToString(),
                args.clickFrom.ToString(), "shopview", node["json"], "google_play", node["signature"]);
        }

        /// <summary>
        /// Finds the configured product whose productID matches the failed product's id, and sends
        /// its cost as af_revenue on purchase_canncelled.
        /// </summary>
        public void OnPurchaseFail(UnityEngine.Purchasing.Product p)
        {
            if (!this._enable)
            {
                return;
            }

            var cost = Utils.GetCost((ConfigSettings.ProductInfoSetting product) =>
            {
                return product.productID == p.definition.id;
            });

            var revenue = GetDictionaryJson(
                new System.Collections.Generic.KeyValuePair<string, string>("af_revenue", cost));

            this._eventController.LogEvent("purchase_canncelled", revenue);
        }



        /// <summary>
        /// Sends WinShow: with one pair keyed by type's text, whose value is value's text, or "0"
        /// when value is null.
        /// </summary>
        public void OnShowVictory(object type, object value = null)
        {
            if (!this._enable)
            {
                return;
            }

            this._eventController.LogEvent("WinShow:", GetDictionaryJson(new System.Collections.Generic.KeyValuePair<string, string>(type.ToString(),
                 value == null ? "0" : value.ToString())));
        }

        /// <summary>
        /// Same layout as OnShowVictory, under WinGet:.
        /// </summary>
        public void OnGetVictoryBtn(object type, object value = null)
        {
            if (!this._enable)
            {
                return;
            }

            this._eventController.LogEvent("WinGet:", GetDictionaryJson(new System.Collections.Generic.KeyValuePair<string, string>(type.ToString(),
                value == null ? "0" : value.ToString())));
        }

        public enum NotifyType
        {
            Get3Star = 0,
        }

        /// <summary>
        /// There is no _enable check here, so InitTools must already have created the controller.
        /// Get3Star sends GetStar: with the current 10001-based level.
        /// </summary>
        public void OnNotify(NotifyType type)
        {
            switch (type)
            {
                case NotifyType.Get3Star:
                    this._eventController.LogEvent("GetStar:", GetDictionaryJson(new System.Collections.Generic.KeyValuePair<string, string>("Level", this.GetLevel.ToString())));
                    break;
            }
        }





        /// <summary>
        /// This method and the OnHandle methods after it skip the _enable check and need the
        /// controller created by InitTools. Names take the form maxLimitedPopupWindow, type and
        /// levelId joined by colons, so levelId 12 ends in :12.
        /// </summary>
        public void OnHandleMaxLimit(MaxLimitType type, int levelId)
        {
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder("maxLimitedPopupWindow:");
            stringBuilder.Append(type.ToString());
            stringBuilder.Append(":");
            stringBuilder.Append(levelId);

            string value = stringBuilder.ToString();
            this._eventController.LogEvent(value, string.Empty);
        }

        public void OnHandleLoginBonusGA(E_LoginBonusGAType type,int days)
        {
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder("newLoginBonusPopup:");
            stringBuilder.Append(type.ToString());
            stringBuilder.Append(":");
            stringBuilder.Append(days);

            string value = stringBuilder.ToString();
            this._eventController.LogEvent(value, string.Empty);
        }

        public void OnHandleDailyChallengeGA(DailyChallengeEnterType type)
        {
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder("challenge_Daily:");
            stringBuilder.Append(type.ToString());

            string value = stringBuilder.ToString();

            this._eventController.LogEvent(value, string.Empty);
        }

        /// <summary>
        /// 进入DailyChallenge
        /// DailyChallenge类型  event,chapterIndex  这是从0开始
        /// </summary>
        public void OnHandleDailyChallengeEnterGameGA(GameEvent gameEvent,int chapterIndex)
        {
            // Both indexes come from Utils and are derived from the zero-based chapter index.
            int dayIndex = Utils.ChapterIndex2DayIndex(chapterIndex);
            int levelIndexInChapter = Utils.ChapterIndexInDayIndex(chapterIndex);
            // Stays Start: for any event not matched below.
            string eventFit = "Start:";
 

            switch (gameEvent)
            {
                case GameEvent.Enter:
                    eventFit = "Start:";
                    break;
                case GameEvent.Victory:
                    eventFit = "Victory:";
                    break;
                case GameEvent.Reset:
                    eventFit = "Reset:";
                    break;
             }

            // The in-day level index gets 1000 added, so Victory on day 3 at in-day index 2 gives
            // Victory:Daily:Day3:Level1002.
            string value = eventFit+ "Daily:" +"Day" +dayIndex +":" +


            "Level" +( levelIndexInChapter + 1000);
            this._eventController.LogEvent(value, string.Empty);
        }

        /// <summary>
        /// The name starts as subType:position, and show or click adds its own suffix. Any other
        /// operation adds nothing, so only subType:position is sent.
        /// </summary>
        public void OnHandleSubscriptionViewGA(SubViewType subType,SubViewOperationType operationType,SubViewPostionType postionType,float price = 0.0f)
        {
            string subTypeEvent = subType.ToString() +":"+ postionType.ToString();
            switch (operationType)
            {
                case SubViewOperationType.show:
                    subTypeEvent = subTypeEvent + ":show";
                    break;
                case SubViewOperationType.click:
                    subTypeEvent = subTypeEvent + ":click";
                    break;
                case SubViewOperationType.purchase:
                    // A purchase appends the price only when it is nonzero, so 4.99 gives
                    // :purchase4.99 and 0 leaves the name unchanged.
                    if (price != 0)
                    {
                        subTypeEvent = subTypeEvent + ":purchase"+price.ToString();
                    }
               
                    break;
                default:
                    break;
            }

            this._eventController.LogEvent(subTypeEvent, string.Empty);
        }

        /// <summary>
        /// Sends vipgift: followed by the entry type's name.
        /// </summary>
        public void OnHandleVipGiftGA(VipGiftEnterType type)
        {
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder("vipgift:");
            stringBuilder.Append(type.ToString());

            string value = stringBuilder.ToString();
            this._eventController.LogEvent(value, string.Empty);
        }


    }
}
