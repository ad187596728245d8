/*
 * Drives one popup whose root holds several sections: a three-star reward offer, a gold gain, an
 * out-of-coins panel, a VIP gift, a level win, a cut-limit notice and a two-page login bonus flow.
 * Most public entry points show the mask, activate their own section, fill texts and images from
 * the user model, the config or the arguments, and wire button listeners that close the view or
 * raise events. The cut-limit notice subscribes to shop, coin and ad events when it opens and
 * removes them in OnCloseCutCountDownNotice, so its closing paths call that method. The login
 * bonus pages share m_currentId and m_isOpenNextLevel, which OpenBonusNotice sets and the first
 * page's close reads.
 */
using System.Collections;
using System.Collections.Generic;
using com.puzzle.minigame.bases;
using com.puzzle.minigame.controllers;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.framework.view;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.model;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace com.puzzle.minigame.views
{
    public class NotificationView : BaseView<NotificationView>
    {
        /// <summary>
        /// Hint button of the cut-limit notice, kept so PlayCutCountVideo can disable it and
        /// OnADReady can enable it again once an ad loads.
        /// </summary>
        private Button m_hintBtn;
        /// <summary>
        /// True from OpenBonusNotice until the first CloseBonusNotice call, which then slides on to
        /// the jump-level page instead of closing the view.
        /// </summary>
        private bool m_isOpenNextLevel = false;
        /// <summary>
        /// Bonus id shown by OpenBonusNotice; OpenJumpLevelNotice uses it to look up the bonus item
        /// that follows.
        /// </summary>
        private int m_currentId = 0;

        /// <summary>
        /// Reports the unknown view type; InitNoCoin passes this value as the source of rewarded
        /// gold.
        /// </summary>
        public override ViewType View
        {
            get { return ViewType.UNKNOWN; }
        }

        public override void OnDestroyInstance()
        {
        }

        /// <summary>
        /// Delegates to the base PopView as soon as the view initializes.
        /// </summary>
        protected override void InitView()
        {
            PopView();
        }

        /// <summary>
        /// Pops a node in by scaling it from zero to full size over 0.5 seconds with the OutBack
        /// ease, which overshoots slightly before settling; with the default 0.2 second delay the
        /// tween ends 0.7 seconds after the call.
        /// </summary>
        private void PopTweenStyle(Transform node, float delay = 0.2f)
        {
            node.transform.localScale = Vector3.zero;
            node.transform.DOScale(1, 0.5f).SetEase(Ease.OutBack).SetDelay(delay);
        }

        /// <summary>
        /// Offers to restore missing stars through a rewarded button, and closes at once when no
        /// reward is visible or the level already has all three stars.
        /// </summary>
        public void Get3Star()
        {
            if (!RewardButton.HasVisibleReward())
            {
                CloseView();
                return;
            }

            PopTweenStyle(FindFirst("GetStars"));
            FindFirst("GreenGrid").gameObject.SetActive(true);

            Transform get3StarsTransform = ViewRoot.transform.Find("GetStars");
            get3StarsTransform.gameObject.SetActive(true);

            RewardButton rewardButton = GetComponentInChildren<RewardButton>();
            // Appended with +=, so handlers added earlier stay attached; a reward resets the
            // drawing length, closes the view and reports the event.
            rewardButton.CallBackReward += () =>
            {
                Slicer2DController.instance.ResetDrawingLength();
                CloseView();
                StatisticsTools.instance.OnNotify(StatisticsTools.NotifyType.Get3Star);
            };

            // 跳过按钮事件
            Transform skipButton = get3StarsTransform.Find("Skip");
            Button skip = skipButton.GetComponent<Button>();
            skip.onClick.AddListener(this.CloseView);

            // 恢复3个星星的显示
            Transform starsContent = get3StarsTransform.transform.Find("Stars");
            // A full three-star result needs no offer, so the view closes here even though the
            // panel was already activated and animated above.
            int nowStar = Utils.GetNowStar();
            if (nowStar == 3)
            {
                CloseView();
                return;
            }
            else
                ShowMask();

            // i is shared by both loops: the first fills the earned stars and the second continues
            // from there with empty icons, so nowStar 1 gives child 0 a filled icon and children 1
            // and 2 empty ones.
            int i = 0;
            for (; i < nowStar; i++)
            {
                starsContent.GetChild(i).GetComponent<Image>().sprite =
                    PoolManager.instance.LoadStarIcon(true);
            }

            for (; i < 3; i++)
            {
                starsContent.GetChild(i).GetComponent<Image>().sprite =
                    PoolManager.instance.LoadStarIcon(false);
            }
        }

        /// <summary>
        /// Shows a gold reward of getValue and credits it right away, before any button is pressed;
        /// a zero or negative amount is logged and the view closes.
        /// </summary>
        public void InitGetCoin(int getValue)
        {
            if (getValue <= 0)
            {
                Debug.LogError("notify you add 0 gold");
                CloseView();
                return;
            }

            ShowMask();
            Transform backGround = FindFirst("BackGround");
            backGround.gameObject.SetActive(true);
            PopTweenStyle(backGround);

            Transform getItemTransform = ViewRoot.transform.Find("BackGround/GetItem");
            getItemTransform.gameObject.SetActive(true);
            Transform bgTransform = getItemTransform.Find("SkinBackGround");
            // A new GoldAddEffect component is added to the background on each call to run the
            // counting animation.
            GoldAddEffect goldEffect = bgTransform.gameObject.AddComponent<GoldAddEffect>();

            // Gold is read before AddGold below, so with 100 gold and getValue 50 the effect
            // counts from 100 to 150.
            int from = Model<MyUserData>.Instance.Gold;
            UnityAction callback = () =>
            {
                GoldBtn.UpdateTexts();
                this.CloseView();
            };
            // The close button and the mask only refresh the gold labels and close, without the
            // counting effect.
            Button closeBtn = getItemTransform.Find("CloseButton").GetComponent<Button>();
            closeBtn.onClick.AddListener(callback);
            getItemTransform.Find("SkinBackGround/TimeText").GetComponent<Text>().text = getValue.ToString();
            getItemTransform.Find("UseButton").GetComponent<Button>().onClick.AddListener(() =>
            {
                goldEffect.ShowEffect(from, from + getValue);
                // Closing is delayed 0.1 seconds, by method name, so the effect can start before
                // the view is hidden.
                this.Invoke("CloseView", 0.1f);
            });
            ViewRoot.transform.Find("Mask").GetComponent<Button>().onClick.AddListener(callback);
            Model<MyUserData>.Instance.AddGold(getValue);

            //换文字
            Transform useButton = FindFirst("GetItem/UseButton/Text");
            if (null != useButton)
            {
                Text text = useButton.GetComponent<Text>();
                if (null != text)
                {
                    //claim
                    text.text = "Claim";
                }
            }
        }


        /// <summary>
        /// Shows the out-of-coins panel with a rewarded-ad button for free coins, a shop button and
        /// close controls.
        /// </summary>
        public void InitNoCoin()
        {
            ShowMask();
            Transform backGround = FindFirst("BackGround");
            backGround.gameObject.SetActive(true);
            PopTweenStyle(backGround);

            Transform noCoinsNode = ViewRoot.transform.Find("BackGround/NoCoins");
            noCoinsNode.gameObject.SetActive(true);
            RewardButton rewardButton = noCoinsNode.Find("FreeCoins").GetComponent<RewardButton>();
            GoldAddEffect goldEffect = noCoinsNode.Find("FreeCoins").GetComponent<GoldAddEffect>();

            // The configured free-coin amount is read once here and reused by every later reward
            // callback.
            int adValue = ConfigSettings.Configs.instance.shopSetting.DressingViewFreeCoin;
            // Assigned with =, replacing any earlier reward handler; gold is read when the reward
            // arrives, so the effect starts from the balance at that moment and ends adValue
            // higher.
            rewardButton.CallBackReward = () =>
            {
                int currentGold = Model<MyUserData>.Instance.Gold;
                int newGold = currentGold + adValue;

                Model<MyUserData>.Instance.AddGold(adValue, new CoinGetArgs(adValue, FromType.Rewarded, View));
                goldEffect.ShowEffect(currentGold, newGold);
            };

            Button moreCoin = noCoinsNode.Find("MoreCoins").GetComponent<Button>();
            if (null != moreCoin)
            {
                moreCoin.onClick.AddListener(() =>
                {
                    CSharpSingletion<EventManager>.Instance.OpenView(ViewType.ShopView);
                    this.CloseView();
                });
            }

            Button xbutton = noCoinsNode.Find("CloseButton").GetComponent<Button>();
            xbutton.onClick.AddListener(this.CloseView);

            ViewRoot.transform.Find("Mask").GetComponent<Button>().onClick.AddListener(this.CloseView);
        }

        /// <summary>
        /// Shows the stored VIP gift gold amount with a claim button and a close button.
        /// </summary>
        public void VipGiftGoldPop()
        {
            ShowMask();
            Transform vipGiftPop = FindFirst("VipGiftPop");
            vipGiftPop.gameObject.SetActive(true);
            Transform mainPopBg = ViewRoot.transform.Find("VipGiftPop/MainPopBg");

            Text goldNum = mainPopBg.transform.Find("GoldNum").GetComponent<Text>();
            goldNum.text = Model<MyUserData>.Instance.VipGiftGold.ToString();

            Button claimBtn = mainPopBg.transform.Find("ClaimBtn").GetComponent<Button>();
            claimBtn.onClick.AddListener(() =>
            {
                CloseView();
                // The subscription view's click flag and position are set before OpenView, and the
                // statistics call then reads that position back as vipgift.
                BaseView<SubscriptionView>.instance.IsClick = true;
                BaseView<SubscriptionView>.instance.subViewPostionType = SubViewPostionType.vipgift;
                CSharpSingletion<EventManager>.Instance.OpenView(ViewType.SubscriptionView);
                MonoSingleton<StatisticsTools>.instance.OnHandleSubscriptionViewGA(SubViewType.sub1,
                    SubViewOperationType.show, BaseView<SubscriptionView>.instance.subViewPostionType);
            });

            Button closeBtn = mainPopBg.transform.Find("CloseBtn").GetComponent<Button>();
            closeBtn.onClick.AddListener(CloseView);
        }

        /// <summary>
        /// args must hold, in order, the win type, an open flag, the bonus sprite, the time-limit
        /// text and a click callback that takes the type and the pressed button; a cast throws if
        /// an entry has another type.
        /// </summary>
        public void WinPop(object[] args)
        {
            VictoryPopViewType type = (VictoryPopViewType) args[0];
            bool isOpen = (bool) args[1];
            Sprite bonusSprite = (Sprite) args[2];
            string timeLimitString = (string) args[3];
            System.Action<VictoryPopViewType, Button> onClick = (System.Action<VictoryPopViewType, Button>) args[4];

            // A false open flag closes the whole view without touching the popup.
            if (!isOpen)
            {
                CloseView();
                return;
            }

            ShowMask();
            SetPopBonusImage(bonusSprite, timeLimitString);

            Transform popRect = FindFirst("WinPopUp");

            if (isOpen)
            {
                PopView(popRect.GetComponent<Canvas>());
                PopTweenStyle(popRect);
            }

            popRect.gameObject.SetActive(isOpen);

            // Hides the MessageGround nodes named after the first five VictoryPopViewType values,
            // 0 to 4, so only the node for type is left showing afterwards.
            for (int i = 0, count = 5; i < count; i++)
            {
                string typeName = ((VictoryPopViewType) i).ToString();
                Transform showItem = FindFirst("MessageGround/" + typeName);
                if (null != showItem)
                    showItem.gameObject.SetActive(false);
            }

            // type becomes its enum name through string concatenation; if no node has that name,
            // the popup is hidden and no buttons are wired.
            Transform showTypeItem = FindFirst("MessageGround/" + type);
            if (null != showTypeItem)
            {
                showTypeItem.gameObject.SetActive(isOpen);
            }
            else
            {
                Debug.LogError("Victory View ToggleWinPopUpView not find node");
                popRect.gameObject.SetActive(false);
                return;
            }

            // Each button returned by Find loses its old listeners and gets one that forwards the
            // win type and that same button, so the caller decides what each press does.
            List<Button> allBtn = Find<Button>();
            foreach (var btn in allBtn)
            {
                Button currentBtn = btn;
                btn.onClick.RemoveAllListeners();
                btn.onClick.AddListener(() => { onClick.Invoke(type, currentBtn); });
            }
        }

        /// <summary>
        /// Sets the win popup's bonus image at its native size and, when the time text node exists,
        /// its time-limit text.
        /// </summary>
        private void SetPopBonusImage(Sprite skinSprite, string timeLimitString)
        {
            Transform itemBonusImage = FindFirst("WinPopUp/MessageGround/GetItem/SkinImage");
            if (null == itemBonusImage)
            {
                Debug.LogError("Victory view 10004 not find popRect");
            }

            itemBonusImage.GetComponent<Image>().sprite = skinSprite;
            itemBonusImage.GetComponent<Image>().SetNativeSize();

            Transform timeLimitCountDown =
                FindFirst("WinPopUp/MessageGround/GetItem/SkinBackGround/TimeText");
            if (null == timeLimitCountDown) return;

            timeLimitCountDown.GetComponent<Text>().text = timeLimitString;
        }

        /// <summary>
        /// Used by every section; a missing Mask node is skipped.
        /// </summary>
        private void ShowMask()
        {
            Transform mask = FindFirst("Mask");
            if (null != mask)
            {
                mask.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Tells the player the cut limit was reached and offers a rewarded hint, a purchase of
        /// more cuts for coins, or closing.
        /// </summary>
        public void OpenCutCountDownNotice()
        {
            ShowMask();

            Transform notice = ViewRoot.transform.Find("CutCountNotice");
            notice.gameObject.SetActive(true);

            if (!Model<MyUserData>.Instance.IsVip)
            {
                notice.Find("VIPNotice").gameObject.SetActive(true);
            }

            Text sliceIncreaseNum = notice.Find("SliceIncreaseNum").GetComponent<Text>();
            Text coinNum = notice.Find("CoinNum").GetComponent<Text>();

            // Quantity and price come from the game config; the price label reads 0 until the
            // first purchase, which BuyCutCount grants for free.
            sliceIncreaseNum.text = ConfigSettings.Configs.instance.gameSetting.maxLimitedPopupWindowQty.ToString();
            coinNum.text = ConfigSettings.Configs.instance.gameSetting.maxLimitedPopupWindowCoin.ToString();
            if (IsFirstBuyCount())
            {
                coinNum.text = "0";
            }

            m_hintBtn = notice.Find("HintBtn").GetComponent<Button>();
            // While no rewarded ad is ready, the button stays disabled and CheckAdBtnState polls.
            m_hintBtn.interactable = MonoSingleton<AdTools>.instance.IsRewardReady();
            if (!MonoSingleton<AdTools>.instance.IsRewardReady())
            {
                StartCoroutine(CheckAdBtnState(m_hintBtn));
            }
            m_hintBtn.onClick.AddListener(PlayCutCountVideo);

            Button buySpliceBtn = notice.Find("BuySpliceBtn").GetComponent<Button>();
            buySpliceBtn.onClick.AddListener(BuyCutCount);

            Button closeBtn = notice.Find("CloseBtn").GetComponent<Button>();
            closeBtn.onClick.AddListener(() =>
            {
                MonoSingleton<StatisticsTools>.instance.OnHandleMaxLimit(MaxLimitType.close,
                    Model<MyUserData>.Instance.UserNowChapterIndex);
                OnCloseCutCountDownNotice();
            });

            // Paired with the removals in OnCloseCutCountDownNotice; closing the notice with a
            // plain CloseView would leave these handlers attached.
            NewEventManager.OnOpenShopEvent += OnShopOpen;
            NewEventManager.OnCloseShopEvent += OnShopClose;
            NewEventManager.OnClickBuyCoinEvent += OnClickBuyCoin;
            NewEventManager.OnBuyCoinEvent += OnBuyCoin;
            NewEventManager.OnADReady += OnADReady;
        }

        /// <summary>
        /// Removes the five handlers added on open, then closes the view.
        /// </summary>
        public void OnCloseCutCountDownNotice()
        {
            NewEventManager.OnCloseShopEvent -= OnShopClose;
            NewEventManager.OnOpenShopEvent -= OnShopOpen;
            NewEventManager.OnClickBuyCoinEvent -= OnClickBuyCoin;
            NewEventManager.OnBuyCoinEvent -= OnBuyCoin;
            NewEventManager.OnADReady -= OnADReady;
            CloseView();
        }

        /// <summary>
        /// Disables the hint button first so the ad cannot be requested twice; on reward the notice
        /// closes, the cutting game's hint helper starts and the play is logged.
        /// </summary>
        private void PlayCutCountVideo()
        {
            m_hintBtn.interactable = false;
            MonoSingleton<StatisticsTools>.instance.OnHandleMaxLimit(MaxLimitType.clickHint,
                Model<MyUserData>.Instance.UserNowChapterIndex);
            MonoSingleton<AdTools>.instance.ShowRewardAd(delegate
            {
                this.OnCloseCutCountDownNotice();
                BaseView<CuttingGame>.instance.HintCtr.StartHintHelper();
                MonoSingleton<StatisticsTools>.instance.OnHandleMaxLimit(MaxLimitType.playHint,
                    Model<MyUserData>.Instance.UserNowChapterIndex);
            });
        }

        /// <summary>
        /// True while the FirstBuyCut preference is missing or 0; OnFirstBuyCount writes 1 to end
        /// the free first purchase.
        /// </summary>
        private bool IsFirstBuyCount()
        {
            bool isFirst = false;
            string name = "FirstBuyCut";
            int value = PlayerPrefs.GetInt(name, 0);
            if (value == 0)
            {
                isFirst = true;
            }

            return isFirst;
        }

        private void OnFirstBuyCount()
        {
            string name = "FirstBuyCut";
            PlayerPrefs.SetInt(name, 1);
        }

        /// <summary>
        /// Buys extra cuts: the first purchase is free and only sets the flag, while later ones
        /// need gold of at least the configured price, so with a price of 100 a balance of exactly
        /// 100 succeeds.
        /// </summary>
        private void BuyCutCount()
        {
            MonoSingleton<StatisticsTools>.instance.OnHandleMaxLimit(MaxLimitType.clickBuyMax,
                Model<MyUserData>.Instance.UserNowChapterIndex);

            int needCoin = ConfigSettings.Configs.instance.gameSetting.maxLimitedPopupWindowCoin;
            int gold = Model<MyUserData>.Instance.Gold;

            if (IsFirstBuyCount())
            {
                CSharpSingletion<CountCutManager>.Instance.ExtendMaxCount(
                    ConfigSettings.Configs.instance.gameSetting.maxLimitedPopupWindowQty);
                OnFirstBuyCount();
                OnCloseCutCountDownNotice();
                return;
            }

            if (needCoin <= gold)
            {
                OnCloseCutCountDownNotice();
                CSharpSingletion<CountCutManager>.Instance.ExtendMaxCount(ConfigSettings.Configs.instance
                    .gameSetting.maxLimitedPopupWindowQty);
                Model<MyUserData>.Instance.ReleaseGold(needCoin);
                MonoSingleton<StatisticsTools>.instance.OnHandleMaxLimit(MaxLimitType.completeBuyMax,
                    Model<MyUserData>.Instance.UserNowChapterIndex);
            }
            else
            {
                // Short of gold, the notice stays open and subscribed, so shop and coin events
                // during shopping are logged against it.
                CSharpSingletion<EventManager>.Instance.OpenView(ViewType.ShopView);
            }
        }

        /// <summary>
        /// Logs the return from the shop; reached through the event the cut-limit notice subscribes
        /// to.
        /// </summary>
        public void OnShopClose()
        {
            MonoSingleton<StatisticsTools>.instance.OnHandleMaxLimit(MaxLimitType.backFromShop,
                Model<MyUserData>.Instance.UserNowChapterIndex);
        }

        public void OnShopOpen()
        {
            MonoSingleton<StatisticsTools>.instance.OnHandleMaxLimit(MaxLimitType.gotoShop,
                Model<MyUserData>.Instance.UserNowChapterIndex);
        }

        /// <summary>
        /// Only successful coin purchases are logged.
        /// </summary>
        public void OnBuyCoin(bool isSuccess)
        {
            if (isSuccess)
            {
                MonoSingleton<StatisticsTools>.instance.OnHandleMaxLimit(MaxLimitType.buyCoins,
                    Model<MyUserData>.Instance.UserNowChapterIndex);
            }
        }

        public void OnClickBuyCoin()
        {
            MonoSingleton<StatisticsTools>.instance.OnHandleMaxLimit(MaxLimitType.clickBuyCoins,
                Model<MyUserData>.Instance.UserNowChapterIndex);
        }

        /// <summary>
        /// Raised through the ad event while the cut-limit notice is subscribed.
        /// </summary>
        void OnADReady()
        {
            m_hintBtn.interactable = true;
        }

        /// <summary>
        /// Opens the first login-bonus page for id and marks that closing it should move on to the
        /// jump-level page.
        /// </summary>
        public void OpenBonusNotice(int id)
        {
            ShowMask();
            m_currentId = id;
            m_isOpenNextLevel = true;
            ViewRoot.transform.Find("GetBonusNotice").gameObject.SetActive(true);
            Transform page = ViewRoot.transform.Find("GetBonusNotice/GetBonusPage");

            GameItem.BonusItem bonusItem = Model<GameItem.BonusViewData>.Instance.GetDataById(id);
            Button doubleBtn = page.Find("ButtonGrid/ADBtn").GetComponent<Button>();
            // The ad button that doubles coins shows only for bonuses with coins, and its label
            // shows twice the amount, so 30 coins reads 60.
            doubleBtn.gameObject.SetActive(bonusItem.coin > 0);
            doubleBtn.interactable = MonoSingleton<AdTools>.instance.IsRewardReady();
            if (!MonoSingleton<AdTools>.instance.IsRewardReady())
            {
                StartCoroutine(CheckAdBtnState(doubleBtn));
            }

            doubleBtn.onClick.AddListener(() =>
            {
                this.PlayDoubleCoinAD(id);
            });
            Text getCoinText = doubleBtn.transform.Find("Coin").GetComponent<Text>();
            getCoinText.text = (bonusItem.coin * 2).ToString();

            Button confirmBtn = page.Find("ButtonGrid/ConfirmBtn").GetComponent<Button>();
            confirmBtn.onClick.AddListener(this.OnConfirm);

            Text getCoinInfo = page.Find("GetCoinInfo").GetComponent<Text>();
            getCoinInfo.gameObject.SetActive(bonusItem.coin > 0);
            getCoinInfo.text = bonusItem.coin.ToString();
            GameObject getSkinInfo = page.Find("GetSkinInfo").gameObject;
            // The skin info shows whenever skinId is not empty.
            getSkinInfo.SetActive(bonusItem.skinId != string.Empty);

            Image nextBonusIcon = page.Find("NextBonusIcon").GetComponent<Image>();
            GameItem.BonusItem item = Model<GameItem.BonusViewData>.Instance.GetDataById(id);

            Text nextBonusCoin = page.Find("BonusCoin").GetComponent<Text>();
            // A skin bonus shows its icon, looked up by parsing skinId as an integer, in place of
            // the coin text.
            if (item.skinId != string.Empty)
            {
                nextBonusIcon.sprite = Utils.GetItemIcon(int.Parse(item.skinId));
                nextBonusIcon.SetNativeSize();
                nextBonusCoin.gameObject.SetActive(false);
            }
            else
            {
                nextBonusCoin.text = item.coin.ToString();
            }

            // The shared close button confirms like the confirm button; OpenJumpLevelNotice later
            // replaces this listener.
            Button closeBtn = ViewRoot.transform.Find("GetBonusNotice/CloseBtn").GetComponent<Button>();
            closeBtn.onClick.AddListener(this.OnConfirm);
        }

        /// <summary>
        /// Polls every 0.1 seconds, starting a new run of itself each time the rewarded ad is still
        /// not ready, and enables the button once it is.
        /// </summary>
        IEnumerator CheckAdBtnState(Button btn)
        {
            yield return new WaitForSeconds(0.1f);
            if (MonoSingleton<AdTools>.instance.IsRewardReady())
            {
                btn.interactable = true;
            }
            else
            {
                StartCoroutine(CheckAdBtnState(btn));
            }
        }

        /// <summary>
        /// Logs the confirm click with the current login day count, then leaves the first page.
        /// </summary>
        public void OnConfirm()
        {
            MonoSingleton<StatisticsTools>.instance.OnHandleLoginBonusGA(E_LoginBonusGAType.clickConfirm,
                CSharpSingletion<LoginBonusController>.Instance.GetLoginDays());
            CloseBonusNotice();
        }

        /// <summary>
        /// The first call after OpenBonusNotice clears the flag, slides the bonus page left by its
        /// own width over 0.5 seconds and shows the jump-level page; any later call closes the
        /// view.
        /// </summary>
        public void CloseBonusNotice()
        {
            if (m_isOpenNextLevel)
            {
                RectTransform page = ViewRoot.transform.Find("GetBonusNotice/GetBonusPage").GetComponent<RectTransform>();
                page.DOLocalMove(new Vector3(-page.rect.width, 0, 0), 0.5f);
                m_isOpenNextLevel = false;
                OpenJumpLevelNotice();
            }
            else
            {
                CloseJumpLevelNotice();
            }
        }

        /// <summary>
        /// After a watched ad, raises the double-coin event for id and then leaves the page as a
        /// confirm would, without logging a confirm click.
        /// </summary>
        private void PlayDoubleCoinAD(int id)
        {
            MonoSingleton<StatisticsTools>.instance.OnHandleLoginBonusGA(E_LoginBonusGAType.clickDoubleBonus,
                CSharpSingletion<LoginBonusController>.Instance.GetLoginDays());

            MonoSingleton<AdTools>.instance.ShowRewardAd(() =>
            {
                NewEventManager.DoubleCoinEvent(id);
                this.CloseBonusNotice();
            });
        }

        /// <summary>
        /// Second login-bonus page: previews the bonus after m_currentId and offers to start the
        /// next level.
        /// </summary>
        public void OpenJumpLevelNotice()
        {
            ShowMask();
            ViewRoot.transform.Find("GetBonusNotice").gameObject.SetActive(true);
            Transform newLevelPage = ViewRoot.transform.Find("GetBonusNotice/NewLevelPage");
            // DOMove tweens the world position, so the page slides to the world origin over 0.5
            // seconds.
            newLevelPage.transform.DOMove(Vector3.zero, 0.5f);

            GameItem.BonusItem currentItem = Model<GameItem.BonusViewData>.Instance.GetNextItemById(m_currentId);

            Image nextBonusIcon = newLevelPage.transform.Find("NextBonusIcon").GetComponent<Image>();
            Text nextBonusRemainTime = newLevelPage.transform.Find("NextBonusRemainTime").GetComponent<Text>();
            Text nextBonusCoin = newLevelPage.transform.Find("BonusCoin").GetComponent<Text>();


            // The preview appears only when a next item exists and is not yet awarded; otherwise
            // all preview elements are hidden.
            if (currentItem != null && currentItem.state != GameItem.BonusState.Awarded)
            {
                if (!currentItem.skinId.Equals(string.Empty))
                {
                    nextBonusIcon.sprite = Utils.GetItemIcon(int.Parse(currentItem.skinId));
                    nextBonusIcon.SetNativeSize();
                    nextBonusCoin.gameObject.SetActive(false);
                }
                else
                {
                    nextBonusCoin.text = currentItem.coin.ToString();
                }

                // A next bonus whose day is earlier than the current login day count hides its
                // countdown and coin text.
                if (currentItem.day < CSharpSingletion<LoginBonusController>.Instance.GetLoginDays())
                {
                    nextBonusRemainTime.gameObject.SetActive(false);
                    nextBonusCoin.gameObject.SetActive(false);
                }
                else
                {
                    // Total hours are truncated and minutes and seconds are not padded, so 25
                    // hours, 3 minutes and 7 seconds reads 25 : 3 : 7.
                    nextBonusRemainTime.text = (int) currentItem.remainTime.TotalHours + " : " +
                                               currentItem.remainTime.Minutes + " : " + currentItem.remainTime.Seconds;
                }
            }
            else
            {
                newLevelPage.Find("NextBonusInfo").gameObject.SetActive(false);
                newLevelPage.Find("BonusBg").gameObject.SetActive(false);
                nextBonusIcon.gameObject.SetActive(false);
                nextBonusRemainTime.gameObject.SetActive(false);
                nextBonusCoin.gameObject.SetActive(false);
            }

            Button confirmBtn = newLevelPage.Find("ConfirmBtn").GetComponent<Button>();
            Button cancelBtn = newLevelPage.Find("CancelBtn").GetComponent<Button>();
            Button closeBtn = ViewRoot.transform.Find("GetBonusNotice/CloseBtn").GetComponent<Button>();
            // Closes first, which raises the close event, and then raises the jump event.
            confirmBtn.onClick.AddListener(() =>
            {
                MonoSingleton<StatisticsTools>.instance.OnHandleLoginBonusGA(E_LoginBonusGAType.clickStart,
                    CSharpSingletion<LoginBonusController>.Instance.GetLoginDays());
                this.CloseJumpLevelNotice();
                NewEventManager.JumbToNextLevelEvent();
            });
            cancelBtn.onClick.AddListener(this.CloseJumpLevelNotice);
            // Clearing removes the OnConfirm listener added by OpenBonusNotice, so the close
            // button now only closes.
            closeBtn.onClick.RemoveAllListeners();
            closeBtn.onClick.AddListener(this.CloseJumpLevelNotice);
        }

        /// <summary>
        /// Closes the view, then raises the close-next-level event.
        /// </summary>
        public void CloseJumpLevelNotice()
        {
            CloseView();
            NewEventManager.CloseNextLevelEvent();
        }
    }
}
