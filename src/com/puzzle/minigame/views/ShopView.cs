/*
 * Runs the coin shop. Opening it freezes the game when CuttingGame reports an open view and fires
 * the open-shop event. It wires a rewarded-ad button for free coins, plus four layout items and a
 * super bundle button that go to SubscriptionSystem. Closing it unfreezes the game and fires the
 * close-shop event. Each purchase click also records a StatisticsTools event and sets the purchase
 * and ad pause flags on AdTools. If the bundle is owned, according to user data or an active
 * subscription, its button is swapped for an owned marker.
 */
using com.puzzle.minigame.bases;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.framework.view;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.views;
using com.puzzle.minigame.model;
using com.puzzle.minigame.Models;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
namespace com.puzzle.minigame.views
{
    public class ShopView : BaseView<ShopView>
    {
        Transform viewRoot;
        GameObject close_btn;
        private Button[] items;

        public override ViewType View => ViewType.ShopView;

        public override void OnDestroyInstance()
        {
        }
        public override void OnCreateInstance()
        {
        }
        /// <summary>
        /// Unfreezes and fires the close event before the base close, mirroring the freeze and open
        /// event in InitView.
        /// </summary>
        public override void CloseView()
        {
            FreezeGame(false);
            NewEventManager.OnCloseShopEvent.Invoke();
            base.CloseView();
        }

        /// <summary>
        /// Freezing and unfreezing are both skipped unless CuttingGame.instance.isOpenView is true.
        /// </summary>
        void FreezeGame(bool enable)
        {
            if (!CuttingGame.instance.isOpenView)
            {
                return;
            }

            Utils.FreezeGame(enable);
        }


        protected override void InitView()
        {
            FreezeGame(true);
            StatisticsTools.instance.OnOpenView(ViewType.ShopView);

            PopView();
            viewRoot = GameObject.Find("ShopView_ui").transform;
            close_btn = viewRoot.Find("TopBg/Close").gameObject;

            //关闭按钮
            close_btn.GetComponent<Button>().onClick.AddListener(CloseView);
            //播放广告得到免费金币
            viewRoot.Find("WatchAds").GetComponent<RewardButton>().CallBackReward += GetFreeCoin;

            // The reward callback grants the coins; this listener only records the click.
            viewRoot.Find("WatchAds").GetComponent<RewardButton>().Button.onClick.AddListener(()=>StatisticsTools.instance.OnButtonClick(ButtonType.ShopFreeCoin));

            AdaptScaleFunction();
            UpdateText();

            NewEventManager.OnOpenShopEvent.Invoke();

            // Slots 0 to 3 are the layout items filled by the loop; slot 4 is the super bundle,
            // assigned after the loop.
            items = new Button[5];
            for (int i = 0,j=4; i < j; i++)
            {
                items[i] = viewRoot.Find("Layout/Item" + i).GetComponent<Button>();
                var _number = i;
                // Copied on each iteration so every lambda keeps its own index rather than the
                // shared loop variable.
                var _index = i;
                items[i].onClick.AddListener(() =>
                {
                    OnClickItem(_number);
                    // The item index maps to the subscription enum by adding one: Item0 subscribes
                    // value 1 and Item3 subscribes value 4.
                    E_subscriptionType subscriptionType = (E_subscriptionType)( _index + 1);
                    CSharpSingletion<SubscriptionSystem>.Instance.Subscripe(subscriptionType);
                    AdTools.instance.PauseFromPurchase = true;
                    AdTools.instance.PauseFromAd = true;
                });
            }
            items[4] = viewRoot.Find("SuperBundle").GetComponent<Button>();
            // A live Superbundle subscription also writes IsBuyBundle, so the ownership flag ends
            // up set from either source.
            if (Model<MyUserData>.Instance.IsBuyBundle || CSharpSingletion<SubscriptionSystem>.Instance.CheckSubscription(E_subscriptionType.Superbundle))
            {
                Model<MyUserData>.Instance.IsBuyBundle = true;
                items[4].gameObject.SetActive(false);
                var go = FindFirst("SuperBundle_buyed").gameObject;
                go.SetActive(true);
                // The owned marker's scale is reset to one when it is shown.
                go.transform.localScale = Vector3.one;
            }
            else
            {
                items[4].onClick.AddListener(() =>
                {
                    OnClickItem(4);
                    CSharpSingletion<SubscriptionSystem>.Instance.Subscripe(E_subscriptionType.Superbundle);
                    NewEventManager.OnClickBuyCoinEvent.Invoke();
                    AdTools.instance.PauseFromPurchase = true;
                    AdTools.instance.PauseFromAd = true;
                });
            }
        }

        /// <summary>
        /// Indexes 0 to 4 map to the five shop statistics buttons; any other value is logged but
        /// not recorded.
        /// </summary>
        void OnClickItem(int index)
        {
            Debug.LogError("you are click " + index);
            switch (index)
            {
                case 0:
                    StatisticsTools.instance.OnButtonClick(ButtonType.Shop_Item1);
                    break;
                case 1:
                    StatisticsTools.instance.OnButtonClick(ButtonType.Shop_Item2);
                    break;
                case 2:
                    StatisticsTools.instance.OnButtonClick(ButtonType.Shop_Item3);
                    break;
                case 3:
                    StatisticsTools.instance.OnButtonClick(ButtonType.Shop_Item4);
                    break;
                case 4:
                    StatisticsTools.instance.OnButtonClick(ButtonType.Shop_Item5_Bundle);
                    break;
                default:
                    break;
            }
        }

        void UpdateText()
        {
            GoldBtn.UpdateTexts();
        }

        void GetFreeCoin()
        {
            Debug.LogError("[ShopView]获得免费金币");
            // The coin amount comes from the shop config, and CoinGetArgs tags the gain as free
            // and as coming from this view.
            var rewardCoinCount = ConfigSettings.Configs.instance.shopSetting.ShopViewFreeCoin;
            
            Model<MyUserData>.Instance.AddGold(rewardCoinCount, new CoinGetArgs(rewardCoinCount, FromType.Free, ViewType.ShopView));
            GoldBtn.UpdateTexts();
        }

        void AdaptScaleFunction()
        {
            // Only for screenPer 3, the item grid cells are set to 320 by 250.
            if (Adaptation.screenPer == 3)
            {
                viewRoot.Find("Layout").GetComponent<GridLayoutGroup>().cellSize = new Vector2(320, 250);

            }
        }
    }

}
