/*
 * Connects purchase events raised on NewEventManager to the subscription system, player rewards
 * and analytics. UI code raises CommitSubcriptionType or CommitNoSubsription, which this handler
 * turns into a SubscriptionSystem.Subscripe request. When the store reports success,
 * OnPurchaseSuccess routes by E_subscriptionType to a method that grants gold, items, VIP state or
 * ad removal and reports the purchase to StatisticsTools. RegistEvent must run before any event
 * reaches the handler, and UnregistEvent detaches it. After every success the player data is
 * written out and the gold texts are refreshed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using com.puzzle.minigame.bases;
using com.puzzle.minigame.framework;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.framework.view;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.model;
using com.puzzle.minigame.Models;
using com.puzzle.minigame.tools;
namespace com.puzzle.minigame.controllers
{
    public class HappyCatPurchaseResultHandler : IPurchaseResultHandler
    {
        public HappyCatPurchaseResultHandler()
        {}
        
        /// <summary>
        /// C# events keep each added delegate, so calling this twice without UnregistEvent makes
        /// every handler run twice per event.
        /// </summary>
        public void RegistEvent()
        {
            NewEventManager.OnSubscripeSuccess += OnPurchaseSuccess;
            NewEventManager.OnSubscripeFaild += OnPurchaseFailed;
            NewEventManager.OnRestoreEvent += OnRestore;
            NewEventManager.CommitSubcriptionType += OnClickSubcription;
            NewEventManager.CommitNoSubsription += OnClickUnlockUser;
        }

        public void UnregistEvent()
        {
            // Each removal mirrors an addition in RegistEvent, so a subscription added there needs
            // a matching line here to detach fully.
            NewEventManager.OnSubscripeSuccess -= OnPurchaseSuccess;
            NewEventManager.OnSubscripeFaild -= OnPurchaseFailed;
            NewEventManager.OnRestoreEvent -= OnRestore;
            NewEventManager.CommitSubcriptionType -= OnClickSubcription;
            NewEventManager.CommitNoSubsription -= OnClickUnlockUser;
        }

        /// <summary>
        /// The int from the UI is cast to SubcriptionType and mapped to a store product type;
        /// values outside the three tiers fall to default and start no purchase.
        /// </summary>
        public void OnClickSubcription(int type)
        {
            switch ((SubcriptionType)type)
            {
                case SubcriptionType.OneWeek:
                    CSharpSingletion<SubscriptionSystem>.Instance.Subscripe(E_subscriptionType.Vipweek);
                break;

                case SubcriptionType.OneMonth:
                    CSharpSingletion<SubscriptionSystem>.Instance.Subscripe(E_subscriptionType.VipMonth);
                break;

                case SubcriptionType.OneYear:
                    CSharpSingletion<SubscriptionSystem>.Instance.Subscripe(E_subscriptionType.Vipyear);
                break;

                default:
                break;
            }
        }

      

        public void OnClickUnlockUser()
        {
            // Requests the NoSubsription product, whose success is routed to OnPurchaseUnlockUser.
            CSharpSingletion<SubscriptionSystem>.Instance.Subscripe(E_subscriptionType.NoSubsription);
        }

        private void OnPurchaseSuccess(E_subscriptionType type, Product p)
        {
            // Picks the reward method for the purchased product type; types without a case grant
            // nothing but still reach the save step below.
            switch (type)
            {
                case E_subscriptionType.VipweeklyOld:
                    OnPurchasedWeeklyOld(p);
                break;

                case E_subscriptionType.Superbundle:
                    OnPurchaseBigBoundle(p);
                break;

                case E_subscriptionType.Coin900:
                    OnPurchaseCoinNightHundred(p);
                break;

                case E_subscriptionType.Coin5000:
                    OnPurchaseFiveThousand(p);
                break;

                case E_subscriptionType.Coin11000:
                    OnPurchaseElevenThousand(p);
                break;

                case E_subscriptionType.Coin24000:
                    OnPurchaseTweentyFourThourand(p);
                break;

                case E_subscriptionType.RemoveADS:
                    MonoSingleton<AdTools>.instance.BuyRemovedAd();
                break;

                case E_subscriptionType.Vipweek:
                    OnPurchasedSubscription(p, E_vipType.week);
                break;

                case E_subscriptionType.VipMonth:
                    OnPurchasedSubscription(p, E_vipType.month);
                break;

                case E_subscriptionType.Vipyear:
                    OnPurchasedSubscription(p, E_vipType.year);
                break;

                case E_subscriptionType.NoSubsription:
                    OnPurchaseUnlockUser(p);
                break;

                default:
                break;
            }

            // Runs after every branch, including default, so the updated player data is written
            // through CSVTools and GoldBtn shows the new gold total.
            MonoSingleton<CSVTools>.instance.WriteFile();
            GoldBtn.UpdateTexts();
        }
        private void OnPurchaseFailed(E_subscriptionType type, Product p, PurchaseFailureReason error)
        {
            // The product can be null, so the logged id falls back to an empty string; p is still
            // passed to OnPurchaseFail as given.
            var id = string.Empty;
            if (p != null)
                id = p.definition.id;

            MonoSingleton<StatisticsTools>.instance.OnPurchaseFail(p);

            DebugTools.LogError("[OnPurchaseFail]" + id + error.ToString());
        }

        private void OnRestore(bool success)
        {

        }



        private void OnPurchasedSubscription(Product p, E_vipType type)
        {
            // VIP state changes first; the analytics calls below read the open SubscriptionView
            // instance for its view type and position before CloseView runs.
            Model<MyUserData>.Instance.ChangeVipState(true, type);

            // Each tier reports a fixed price to analytics rather than reading one from the
            // Product; week, month and year also send a subscription-view event with that same
            // price, for example 19.99 for month.
            switch (type)
            {
                case E_vipType.weekly:
                    MonoSingleton<StatisticsTools>.instance.OnPurchaseSuccess(new PurchaseArgs(ButtonType.Subscribe, 4.99f, null, p, EventConfigJsonItemType.IAP));
                break;

                case E_vipType.week:
                    MonoSingleton<StatisticsTools>.instance.OnPurchaseSuccess(new PurchaseArgs(ButtonType.Subscribe, 7.99f, null, p, EventConfigJsonItemType.IAP));

                    MonoSingleton<StatisticsTools>.instance.OnHandleSubscriptionViewGA(BaseView<SubscriptionView>.instance.subViewType, SubViewOperationType.purchase,
                    BaseView<SubscriptionView>.instance.subViewPostionType, 7.99f);

                break;

                case E_vipType.month:
                    MonoSingleton<StatisticsTools>.instance.OnPurchaseSuccess(new PurchaseArgs(ButtonType.Subscribe, 19.99f, null, p, EventConfigJsonItemType.IAP));

                    MonoSingleton<StatisticsTools>.instance.OnHandleSubscriptionViewGA(BaseView<SubscriptionView>.instance.subViewType, SubViewOperationType.purchase,
                    BaseView<SubscriptionView>.instance.subViewPostionType,19.99f);

                break;

                case E_vipType.year:
                    MonoSingleton<StatisticsTools>.instance.OnPurchaseSuccess(new PurchaseArgs(ButtonType.Subscribe, 99.99f, null, p, EventConfigJsonItemType.IAP));

                    MonoSingleton<StatisticsTools>.instance.OnHandleSubscriptionViewGA(BaseView<SubscriptionView>.instance.subViewType, SubViewOperationType.purchase,
                    BaseView<SubscriptionView>.instance.subViewPostionType, 99.99f);

                break;
            }
            // The subscription view is closed for every tier once the purchase has been recorded.
            BaseView<SubscriptionView>.instance.CloseView();




        }



        private void OnPurchaseUnlockUser(Product p)
        {
            // Sets the unlock flag and removes the banner ad, then reports a fixed 30.99 purchase.
            Model<MyUserData>.Instance.IsUnlockUser = true;
            MonoSingleton<AdTools>.instance.RemoveBanner();
            MonoSingleton<StatisticsTools>.instance.OnPurchaseSuccess(new PurchaseArgs(ButtonType.Subscribe, 30.99f, null, p, EventConfigJsonItemType.IAP));
        }

        private void OnPurchasedWeeklyOld(Product p)
        {
            // Grants the weekly VIP tier through the same ChangeVipState call as new subscriptions
            // and reports 4.99.
            Model<MyUserData>.Instance.ChangeVipState(true, E_vipType.weekly);
            MonoSingleton<StatisticsTools>.instance.OnPurchaseSuccess(new PurchaseArgs(ButtonType.Subscribe, 4.99f, null, p, EventConfigJsonItemType.IAP));
        }

        private void OnPurchaseBigBoundle(Product p)
        {
            // The bundle marks the purchase, adds 1000 gold, grants one random item and removes
            // ads.
            Model<MyUserData>.Instance.IsBuyBundle = true;
            Model<MyUserData>.Instance.AddGold(1000, null, null);
            // Candidate items come from Utils.ItemDataBase.WhereAnd with the NotBelong and IsKnife
            // filters.
            var itemSave = Utils.ItemDataBase.WhereAnd(SearchType.NotBelong, SearchType.IsKnife);

            GameItem.BasicGameItemsData item = null;
            var haveItemSave = new List<GameItem.BasicGameItemsData>();
            // Non-null results are collected. After the loop, item holds the last element
            // enumerated, so when no non-null candidate exists item is null and no item is
            // granted.
            foreach (var _item in itemSave)
            {
                item = _item;
                if (item != null)
                    haveItemSave.Add(_item);
            }

            if (haveItemSave.Count > 0)
            { 
                // UnityEngine.Random.Range with int arguments excludes the upper bound, so with 3
                // candidates the index is 0, 1 or 2.
                var randomIndex = UnityEngine.Random.Range(0, haveItemSave.Count);
                item = haveItemSave[randomIndex];
            }

            if(item != null)
                Model<MyUserData>.Instance.AddItem(new ItemGetArgs(1, item, FromType.PaidMoney, ViewType.UNKNOWN, -1));

            // Ad removal is part of the bundle and uses the same call as the RemoveADS product.
            MonoSingleton<AdTools>.instance.BuyRemovedAd();
            // One CoinGetArgs instance is shared by the coin event and the purchase event, so both
            // report the same 1000 gold.
            var coinGetArgs = new CoinGetArgs(1000, FromType.PaidMoney, ViewType.UNKNOWN);
            MonoSingleton<StatisticsTools>.instance.OnGetCoin(coinGetArgs);
            MonoSingleton<StatisticsTools>.instance.OnPurchaseSuccess(new PurchaseArgs(ButtonType.Shop_Item5_Bundle, 3.99f, coinGetArgs, p, EventConfigJsonItemType.IAP));
        }
        private void OnPurchaseCoinNightHundred(Product p)
        {
            // Each coin pack adds its gold, raises OnBuyCoinEvent with true, then reports the coin
            // gain and the purchase at a fixed price: 900 gold for 0.99 here, then 5000 for 4.99,
            // 11000 for 9.99 and 24000 for 19.99 below.
            Model<MyUserData>.Instance.AddGold(900, null, null);
            NewEventManager.OnBuyCoinEvent.Invoke(true);
            var args = new CoinGetArgs(900, FromType.PaidMoney, ViewType.UNKNOWN);
            MonoSingleton<StatisticsTools>.instance.OnGetCoin(args);
            MonoSingleton<StatisticsTools>.instance.OnPurchaseSuccess(new PurchaseArgs(ButtonType.Shop_Item1, 0.99f, args, p, EventConfigJsonItemType.IAP));
        }


        /// <summary>
        /// Same flow as the 900 pack, reported as Shop_Item2; this and the two packs below are
        /// public methods.
        /// </summary>
        public void OnPurchaseFiveThousand(UnityEngine.Purchasing.Product p)
        {
            Model<MyUserData>.Instance.AddGold(5000, null, null);
            NewEventManager.OnBuyCoinEvent.Invoke(true);
            var args = new CoinGetArgs(5000, FromType.PaidMoney, ViewType.UNKNOWN);
            MonoSingleton<StatisticsTools>.instance.OnGetCoin(args);
            MonoSingleton<StatisticsTools>.instance.OnPurchaseSuccess(new PurchaseArgs(ButtonType.Shop_Item2, 4.99f, args, p, EventConfigJsonItemType.IAP));
        }
        public void OnPurchaseElevenThousand(UnityEngine.Purchasing.Product p)
        {
            // 11000 gold, reported as Shop_Item3.
            Model<MyUserData>.Instance.AddGold(11000, null, null);
            NewEventManager.OnBuyCoinEvent.Invoke(true);
            var args = new CoinGetArgs(11000, FromType.PaidMoney, ViewType.UNKNOWN);

            MonoSingleton<StatisticsTools>.instance.OnGetCoin(args);
            MonoSingleton<StatisticsTools>.instance.OnPurchaseSuccess(new PurchaseArgs(ButtonType.Shop_Item3, 9.99f, args, p, EventConfigJsonItemType.IAP));
        }
        public void OnPurchaseTweentyFourThourand(UnityEngine.Purchasing.Product p)
        {
            // 24000 gold, reported as Shop_Item4, the largest coin pack here.
            Model<MyUserData>.Instance.AddGold(24000, null, null);
            NewEventManager.OnBuyCoinEvent.Invoke(true);
            var args = new CoinGetArgs(24000, FromType.PaidMoney, ViewType.UNKNOWN);

            MonoSingleton<StatisticsTools>.instance.OnGetCoin(args);
            MonoSingleton<StatisticsTools>.instance.OnPurchaseSuccess(new PurchaseArgs(ButtonType.Shop_Item4, 19.99f, args, p, EventConfigJsonItemType.IAP));
        }
    }
}
