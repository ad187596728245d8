using System.Linq;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.model;
using UnityEngine;
using Xunit;
using static Game.Tests.PlayerSession;

namespace Game.Tests
{
    /// <summary>
    /// J11 to J15 through the player (or run in the test process): dressing, the lottery, the shop, the
    /// subscription offer and the settings. The billing stand-in answers every purchase unpaid; a fresh
    /// profile has 500 gold.
    /// </summary>
    public class ShopTests : EngineTest
    {
        [Fact]
        public void DressingPagesBuyWithGoldEquipOwnedItemsAndOfferTheRest()
        {
            // The push reward of 2400, on top of the 500 gold of a fresh profile, sets up the
            // knife purchase.
            using (var session = new PlayerSession { RemoteConfig = "{\"init\": {\"from\": \"push\", \"picstyle\": \"a\", \"push_reward\": \"2400\"}}" })
            {
                // Knives: a push of 2400 gold and a rewarded ad of 100 buy the blue knife (3000); the owned
                // default knife is put on again. Hats: a hat (1000) is short of gold. Glasses: the VIP pair.
                string output = session.Run(Launch + "click GetItem/CloseButton\nclick Dressing\nclick Knife\nclick Stage/Reward\nwait 1\n"
                    + "click Get/locked/Text\nwait 1\nshow\nclick Get/unlock/Text\nshow\n"
                    + "click Hat\nclick Get/locked/Text\nshow\nclick NoCoins/CloseButton\nclick RightBtn\nshow\n"
                    + "click Glass\nclick VIP/Get\nshow\nclick SubscriptionView_ui/QuitBtn\nclick SubscriptionView_ui/QuitBtn\n"
                    + "click DressingView_ui/Back\nshow");
                // shows[i] is the output of the (i + 1)th show in the script.
                string[] shows = Shows(output);
                Assert.Contains("Blue(Clone)", shows[0]);
                // 500 + 2400 push + 100 ad = 3000, all of it spent on the 3000 knife.
                Assert.Contains("Text \"0\"", shows[0]);
                Assert.Contains("Default(Clone)", shows[1]);
                Assert.DoesNotContain("Blue(Clone)", shows[1]);
                Assert.Contains("Topic \"Hats\"", shows[2]);
                Assert.Contains("NoCoins", shows[2]);
                // The hat costs 1000 with 0 gold, so no gold is taken and NoCoins opens.
                Assert.Contains("Text \"0\"", shows[2]);
                Assert.Contains("LeftBtn [button]", shows[3]);
                Assert.Contains("Topic \"Glasses\"", shows[4]);
                Assert.Contains("PushSubcription", shows[4]);
                Assert.DoesNotContain("DressingView_ui", shows[5]);
                Assert.Contains("MainView_ui", shows[5]);
            }
        }

        [Fact]
        public void TheLotteryChargesItsCostAndItsPrizeIsEquippedBackInDressing()
        {
            using (var session = new PlayerSession())
            {
                string output = session.Run(Launch + "click Dressing\nclick Stage/Buy\nwait 10\nshow\nclick OKButton\nwait 1\nshow");
                string[] shows = Shows(output);
                Assert.Contains("LotteryView_ui", shows[0]);
                Assert.Contains("OKButton [button]", shows[0]);
                Assert.DoesNotContain("LotteryView_ui", shows[1]);
                Assert.Contains("Topic \"Hats\"", shows[1]);
                // The 500 gold of a fresh profile is all spent on the draw.
                Assert.Contains("Text \"0\"", shows[1]);
                // The prize is the one owned hat, and it is worn.
                Assert.Single(shows[1].Split("\"Owned\"").Skip(1));
                Assert.Contains("  Equip\n", shows[1]);
            }
        }

        [Fact]
        public void BackFromAKnifeDrawTheDressingViewShowsTheKnifeWithoutTheCharacter()
        {
            Boot();
            // The subscription offer closes only on the second quit.
            foreach (string node in new[] { "SubscriptionView_ui/QuitBtn", "SubscriptionView_ui/QuitBtn", "Dressing", "Knife" })
                Click(node);
            // Enough gold for the knife draw, which a fresh profile could not otherwise pay after
            // other tests.
            Model<MyUserData>.Instance.AddGold(1000, new CoinGetArgs(1000, FromType.Free, ViewType.DressingView));
            Program.Run(new[] { "click", "Stage/Buy" });
            // The draw animation needs the same 10 seconds the session scripts wait.
            Engine.Advance(10f);

            Program.Run(new[] { "click", "OKButton" });
            Transform doll = GameObject.Find("DressingView_ui/Doll").transform;
            // Only the knife is shown, with no character model beside it.
            Assert.Equal(1, doll.childCount);
            Assert.Equal("knife_show", doll.GetChild(0).name);
        }

        [Fact]
        public void ShopPacksAreRefusedByTheBillingStandInAndTheRewardedAdAddsFreeCoins()
        {
            using (var session = new PlayerSession())
            {
                string output = session.Run(Launch + "click MainView_ui/Gold\nclick Layout/Item0\nclick Layout/Item3\nclick SuperBundle\nwait 1\nshow\n"
                    + "click WatchAds\nwait 1\nshow\nclick TopBg/Close\nshow");
                string[] shows = Shows(output);
                Assert.Contains("purchase failed: coin900 PaymentDeclined", output);
                Assert.Contains("purchase failed: coin24000 PaymentDeclined", output);
                Assert.Contains("purchase failed: superbundle PaymentDeclined", output);
                Assert.Contains("SuperBundle [button]", shows[0]);
                // The count of pieces minus one is the number of matches. Declined packs leave
                // both gold texts at 500.
                Assert.Equal(2, shows[0].Split("Text \"500\"").Length - 1);
                // The rewarded ad adds 100, so both read 600.
                Assert.Equal(2, shows[1].Split("Text \"600\"").Length - 1);
                Assert.DoesNotContain("ShopView_ui", shows[2]);
                Assert.Contains("Text \"600\"", shows[2]);
            }
        }

        [Fact]
        public void TheSubscriptionOfferBuysNothingUnpaidClosesOnTheSecondQuitAndComesBackOnResume()
        {
            using (var session = new PlayerSession())
            {
                // A purchase leaves the app for the store: the next resume is that return, not an offer.
                string output = session.Run("wait 3\nshow\nclick OneYear\nclick CommitBtn\nwait 1\nclick SubscriptionView_ui/QuitBtn\nshow\n"
                    + "click PurchaseBtn\nwait 1\nclick SubscriptionView_ui/QuitBtn\nclick LoginBonusView_ui/CloseBtn\n"
                    + "pause\nresume\nwait 1\nshow\npause\nresume\nwait 1\nshow\nclick SubscriptionView_ui/QuitBtn\nclick SubscriptionView_ui/QuitBtn\n"
                    + "click ChallengeBtn\nclick Day0/DayLevels/DayLevelBtn2\nclick TryFreeBtn\nwait 1");
                string[] shows = Shows(output);
                // One week is the default choice before OneYear is clicked.
                Assert.Contains("OneWeek [on]", shows[0]);
                Assert.Contains("CommitBtn [button]", shows[0]);
                Assert.Contains("purchase failed: vip.year PaymentDeclined", output);
                Assert.Contains("NoSubcription", shows[1]);
                Assert.DoesNotContain("PushSubcription", shows[1]);
                Assert.Contains("purchase failed: unlockuser PaymentDeclined", output);
                Assert.DoesNotContain("SubscriptionView_ui", shows[2]);
                Assert.Contains("MainView_ui", shows[2]);
                // The second resume is a plain one, so the offer opens again.
                Assert.Contains("SubscriptionView_ui", shows[3]);
                Assert.Contains("purchase failed: vip.week PaymentDeclined", output);
            }
        }

        [Fact]
        public void SettingsSaveSoundMusicAndLanguageAndRemovingAdsIsUnpaid()
        {
            using (var session = new PlayerSession())
            {
                string output = session.Run(Launch + "click SettingBtn\nshow\nclick Sounds\nclick Music\nclick Language_Btn\nclick P_Button\nshow\n"
                    + "click RemoveADS\nclick AdsAndSkin\nwait 1\nshow\nclick SettingView_ui/Back\nclick Dressing\nclick DressingView_ui/Back");
                string[] shows = Shows(output);
                Assert.Contains("Title \"Settings\"", shows[0]);
                Assert.Contains("Sounds [on]", shows[0]);
                Assert.Contains("Music [on]", shows[0]);
                Assert.Contains("Text \"English\"", shows[0]);
                Assert.Contains("Title \"Configurações\"", shows[1]);
                Assert.Contains("Text \"Portuguese\"", shows[1]);
                Assert.Contains("purchase failed: removeads PaymentDeclined", output);
                Assert.Contains("purchase failed: superbundle PaymentDeclined", output);
                Assert.DoesNotContain("Mask", shows[2]);
                Assert.Contains("RemoveADS [button]", shows[2]);

                // Leaving the dressing view saved the settings with the user data.
                output = session.Run(Launch + "click SettingBtn\nshow\nclick Language_Btn\nclick S_Button\nshow");
                shows = Shows(output);
                Assert.Contains("Sounds [off]", shows[0]);
                Assert.Contains("Music [off]", shows[0]);
                Assert.Contains("Title \"Configurações\"", shows[0]);
                Assert.Contains("Title \"Ajustes\"", shows[1]);
                Assert.Contains("Text \"Spanish\"", shows[1]);
            }
        }
    }
}
