/*
 * Runs whole game sessions from scripts of wait, show, click, key and touch commands, then checks
 * the printed screen trees at launch, after the launch pop-ups close, on quit, on a second start,
 * under a remote config, and in the ad and analytics log lines. Each output is cut into sections
 * at the echoed "> command" lines: FirstShow takes the first show and PlayerSession.LastShow the
 * last. The second-start test runs twice in one session, so it depends on the session keeping
 * saved data between Run calls.
 */
using System;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        /// <summary>Closes the launch pop-ups: the subscription offer (its first close shows the one-off offer) and the login bonus.</summary>
        public const string ClosePopUps = "click QuitBtn\nclick QuitBtn\nclick LoginBonusView_ui/CloseBtn\n";

        /// <summary>The lines that the first `show` printed.</summary>
        static string FirstShow(string output)
        {
            // The output must contain a show command, because the section starts at its echo.
            int i = output.IndexOf("> show\n", StringComparison.Ordinal);
            // The next echoed command ends the section. Searching from i + 1 skips this show's own
            // echo.
            int end = output.IndexOf("\n> ", i + 1, StringComparison.Ordinal);
            // With no later command the section runs to the end. Otherwise it keeps the closing
            // newline: for example, i 10 and end 40 take 31 characters.
            return PlayerSession.LastShow(end < 0 ? output.Substring(i) : output.Substring(i, end + 1 - i));
        }

        [Fact]
        public void BootOpensMainViewWithTheGold()
        {
            using (var session = new PlayerSession())
            {
                // Waiting 3 seconds lets boot finish before the first show records the launch
                // pop-ups.
                string output = session.Run("wait 3\nshow\n" + ClosePopUps + "show");
                string launch = FirstShow(output);
                string show = PlayerSession.LastShow(output);

                Assert.Contains("LoginBonusView_ui", launch);
                Assert.Contains("SubscriptionView_ui", launch);
                Assert.DoesNotContain("LoadingView", show);
                Assert.DoesNotContain("SubscriptionView_ui", show);
                Assert.Contains("MainView_ui", show);
                Assert.Contains("Begin_Game [button]", show);
                Assert.Contains("Text \"500\"", show);
            }
        }

        [Fact]
        public void LaunchPopUpsOpenOnlyAtLaunch()
        {
            using (var session = new PlayerSession())
            {
                string show = PlayerSession.LastShow(session.Run("wait 3\n" + ClosePopUps + "click LoginBonusBtn\nclick LoginBonusView_ui/CloseBtn\nshow"));

                Assert.Contains("MainView_ui", show);
                Assert.DoesNotContain("SubscriptionView_ui", show);
            }
        }

        [Fact]
        public void EscapeOpensTheQuitDialogNoHidesItYesQuits()
        {
            using (var session = new PlayerSession())
            {
                string output = session.Run("wait 3\n" + ClosePopUps + "key escape\nshow\nclick NoButton\nshow\nkey escape\nclick YesButton\nshow");
                // The text before the Yes click holds the show after No. The text after it must
                // hold no show at all, since the game has quit.
                int yes = output.IndexOf("> click YesButton", StringComparison.Ordinal);

                Assert.Contains("YesButton [button]", FirstShow(output));
                Assert.DoesNotContain("QuitView", PlayerSession.LastShow(output.Substring(0, yes)));
                Assert.DoesNotContain("> show", output.Substring(yes));
            }
        }

        [Fact]
        public void ASecondStartFindsTheGoldAndLevelTheFirstSaved()
        {
            using (var session = new PlayerSession())
            {
                // The check-in gives 100 gold and a hat is drawn in the dressing room, which wears it.
                session.Run("wait 3\nclick BonusCheckInBtn\nclick GetBonusNotice/CloseBtn\nclick GetBonusNotice/CloseBtn\nclick QuitBtn\nclick QuitBtn\n"
                    + "click Dressing\nclick Stage/Buy\nwait 10\nclick OKButton\nwait 1\nclick DressingView_ui/Back\n"
                    + "click Begin_Game\nwait 1\ntouch Cat fish\nwait 2");
                // Only the two subscription closes are scripted here, because the login bonus is
                // not expected on this second start.
                string output = session.Run("wait 3\nshow\nclick QuitBtn\nclick QuitBtn\nclick Dressing\nclick Hat\nshow\nclick DressingView_ui/Back\n"
                    + "click Begin_Game\nwait 1\nshow");
                string launch = FirstShow(output);
                // This is the last show before leaving the dressing room, i.e. the hat list.
                string hats = PlayerSession.LastShow(output.Substring(0, output.IndexOf("> click DressingView_ui/Back", StringComparison.Ordinal)));

                Assert.Contains("Text \"100\"", launch);
                Assert.Contains("Text \"Owned\"", hats);
                Assert.Contains("  Equip\n", hats);
                Assert.DoesNotContain("LoginBonusView_ui", launch);
                // Level 2 comes from the level played in the first run.
                Assert.Contains("LevelText \"2\"", PlayerSession.LastShow(output));
            }
        }

        [Fact]
        public void RemoteConfigChangesASettingAndItsPushCreditsCoins()
        {
            using (var session = new PlayerSession())
            {
                // The remote config selects subscription layout 2 and a push reward of 300.
                session.RemoteConfig = "{\"subtype\": 2, \"init\": {\"from\": \"push\", \"picstyle\": \"a\", \"push_reward\": \"300\"}}";
                string output = session.Run("wait 3\nshow\nclick GetItem/CloseButton\n" + ClosePopUps + "show");
                string launch = FirstShow(output);

                Assert.Contains("SubcriptionChoose02", launch);
                Assert.DoesNotContain("SubcriptionChoose01", launch);
                Assert.Contains("TimeText \"300\"", launch);
                // The 500 starting gold plus the 300 push reward gives 800.
                Assert.Contains("Text \"800\"", PlayerSession.LastShow(output));
            }
        }

        [Fact]
        public void BootCallsReachTheAdAndAnalyticsStandIns()
        {
            using (var session = new PlayerSession())
            {
                // The script only boots, so these lines come from startup calls alone.
                string output = session.Run("wait 3");

                Assert.Contains("[Ads] interstitial Inter_win loaded", output);
                Assert.Contains("[Ads] rewarded video Reward loaded", output);
                Assert.Contains("[Analytics] SetCustomDimension 2", output);
            }
        }
    }
}
