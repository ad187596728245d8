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
        public void AnApprovedPlanGivesTheVipItemAndItIsTakenBackWhenThePlanEnds()
        {
            Configs.InitConfig();
            MonoSingleton<StatisticsTools>.instance.InitTools();
            RunToEnd(MonoSingleton<CSVTools>.instance.LoadData());
            Engine.Advance(0.1f);
            Store();
            var user = Model<MyUserData>.Instance;
            var vipItem = Utils.ItemDataBase.GetAll.First(x => x.itemJurisdiction == ItemJurisdictionBelone.VIP);

            CodelessIAPStoreListener.ApproveNextPurchaseForTest("vip.week");
            Buy(E_subscriptionType.Vipweek);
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
