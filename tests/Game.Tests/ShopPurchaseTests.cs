using System;
using System.IO;
using System.Linq;
using com.puzzle.minigame.bases;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.model;
using com.puzzle.minigame.Models;
using com.puzzle.minigame.tools;
using ConfigSettings;
using GameItem;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The game's purchase handler run in the test process: only a purchase the test approves on the
    /// billing stand-in reaches it, as the player never approves one.
    /// </summary>
    public class ShopPurchaseTests : EngineTest
    {
        /// <summary>The store start of Root: the product table, then the purchase handler.</summary>
        static void Store()
        {
            Model<SubscriptionData>.Instance.LoadData(() => CSharpSingletion<SubscriptionSystem>.Instance.InitPurchase());
            Engine.Advance(0.1f);
        }

        static void Buy(E_subscriptionType type)
        {
            CSharpSingletion<SubscriptionSystem>.Instance.Subscripe(type);
            Engine.Step(1f / 60f);
        }

        /// <summary>The store start with the analytics, in the order of Root's start.</summary>
        void StoreWithStatistics()
        {
            Configs.InitConfig();
            MonoSingleton<AudioManager>.instance.InitAudio();
            MonoSingleton<StatisticsTools>.instance.InitTools();
            RunToEnd(MonoSingleton<CSVTools>.instance.LoadData());
            Engine.Advance(0.1f);
            Store();
        }

        /// <summary>What the game logged (the analytics stand-in's calls among it) while the action ran.</summary>
        static string Logged(Action action)
        {
            var console = Console.Out;
            var log = new StringWriter();
            Console.SetOut(log);
            UnityEngine.Debug.Enabled = true;
            try { action(); }
            finally
            {
                UnityEngine.Debug.Enabled = false;
                Console.SetOut(console);
            }
            return log.ToString();
        }

        [Fact]
        public void AnApprovedCoinPackGrantsItsGoldOnceAndARefusedOneGrantsNothing()
        {
            Store();
            var user = Model<MyUserData>.Instance;
            int gold = user.Gold;

            Buy(E_subscriptionType.Coin900);
            Assert.Equal(gold, user.Gold);

            CodelessIAPStoreListener.ApproveNextPurchaseForTest("coin900");
            Buy(E_subscriptionType.Coin900);
            Assert.Equal(gold + 900, user.Gold);

            Buy(E_subscriptionType.Coin900);
            Assert.Equal(gold + 900, user.Gold);
        }

        [Fact]
        public void AnApprovedPackIsReportedAtItsPriceAndItsPriceCountsInItsSpendingTier()
        {
            StoreWithStatistics();

            CodelessIAPStoreListener.ApproveNextPurchaseForTest("coin900");
            string log = Logged(() =>
            {
                Buy(E_subscriptionType.Coin900);
                MonoSingleton<StatisticsTools>.instance.OnOpenApp(false);
            });
            Assert.Contains("[Analytics] Purchase USD 99 IAP Shop_Item1 ", log);
            Assert.Contains("[Analytics] SetCustomDimension 1 0.99User", log);
        }

        [Fact]
        public void AnApprovedPlanGivesTheVipItemAndItIsTakenBackWhenThePlanEnds()
        {
            StoreWithStatistics();
            var user = Model<MyUserData>.Instance;
            var vipItem = Utils.ItemDataBase.GetAll.First(x => x.itemJurisdiction == ItemJurisdictionBelone.VIP);

            CodelessIAPStoreListener.ApproveNextPurchaseForTest("vip.week");
            string log = Logged(() => Buy(E_subscriptionType.Vipweek));
            Assert.Contains("\"Iten:\":\"vip.week\"", log);
            // A plan reported without its product, as PurchaseArgs allows.
            MonoSingleton<StatisticsTools>.instance.OnPurchaseSuccess(new PurchaseArgs(ButtonType.Subscribe, 7.99f, null, null, EventConfigJsonItemType.IAP));
            Assert.True(user.IsVip);
            Assert.NotNull(user.GetBag(vipItem.ID, false));

            // Root.SyncVip's call once the store no longer reports the plan: the item is no longer
            // owned and can no longer be worn.
            user.ChangeVipState(false);
            Assert.False(user.IsVip);
            Assert.Null(user.GetBag(vipItem.ID, false));
            Assert.False(user.EquipSkin(vipItem.ID));
        }
    }
}
