using System;
using Xunit;
using static Game.Tests.PlayerSession;

namespace Game.Tests
{
    /// <summary>
    /// J6 lose and restart, J7 pause menu, J8 hints and J9 extra cuts through the player, on level 1
    /// (a fish on a rope over the cat, a bomb beside the cat, hint line y = 2) and level 2 (two cuts).
    /// </summary>
    public class LoseTests
    {
        const string LevelOne = Boot + "click Begin_Game\nwait 3\n";

        /// <summary>What the player printed while running the first given command.</summary>
        static string After(string output, string command)
        {
            int i = output.IndexOf("> " + command + "\n", StringComparison.Ordinal);
            Assert.True(i >= 0, command + " was not run");
            string rest = output.Substring(i + command.Length + 3);
            int end = rest.IndexOf("> ", StringComparison.Ordinal);
            return end < 0 ? rest : rest.Substring(0, end);
        }

        static string Gold(string gold) { return "GameGoldBtn [button]\n        Text \"" + gold + "\""; }

        [Fact]
        public void TheBombEndsTheLevelAndEveryRestartCountsAFailThroughTheInterstitial()
        {
            using (var session = new PlayerSession { RemoteConfig = "{\"InterFailCount0\": 2, \"InterStart\": 0}" })
            {
                // Cutting the bomb next to the cat ends the level: it starts again, with no fail counted.
                string output = session.Run(LevelOne + "drag 1.5 -2 1.5 -4\nwait 3\nclick game_restart\nwait 3\nclick pause_btn\nclick RestartButton");
                string bomb = After(output, "drag 1.5 -2 1.5 -4");
                Assert.Contains("Level_Start:1:10001", bomb);
                Assert.DoesNotContain("Level_Failed", bomb);

                // The restart button counts the first fail, and the second fail of the rule shows the
                // interstitial, whose closing reloads the level.
                string restart = After(output, "click game_restart");
                Assert.Contains("Level10001 1\n", restart);
                int ad = restart.IndexOf("[Ads] interstitial Inter_fail shown", StringComparison.Ordinal);
                Assert.True(ad >= 0, restart);
                Assert.True(restart.IndexOf("Level_Start:1:10001", ad, StringComparison.Ordinal) > ad, restart);

                string pauseRestart = After(output, "click RestartButton");
                Assert.Contains("Level10001 2\n", pauseRestart);
                Assert.Contains("Level_Start:1:10001", pauseRestart);
            }
            using (var session = new PlayerSession { RemoteConfig = "{\"maxLimitedPopupWindowQty\": 0}" })
            {
                // With no extra cuts on offer, the first line over the limit opens the limit window; its button
                // counts a fail and restarts.
                string output = session.Run(Boot + LevelTwo + "drag -2 1 -2 -1\ndrag -3 0 -1 0\nshow\ndrag 3 -2 4 -2\nshow\nclick Limited_GotIt_Button\nwait 3\nshow");
                string[] shows = Shows(output);
                Assert.DoesNotContain("Limited_GotIt_Button", shows[0]);
                Assert.Contains("Limited_GotIt_Button [button]", shows[1]);
                Assert.Contains("Level10002 1\n", After(output, "click Limited_GotIt_Button"));
                Assert.Contains("SliceTimes \"0/2\"", shows[2]);
            }
        }

        [Fact]
        public void ThePauseMenuFreezesTheGameKeepsTheSoundSettingsAndLeavesTheLevel()
        {
            using (var session = new PlayerSession())
            {
                // The fish reaches the cat while the game is paused: the win waits for Continue.
                string[] shows = Shows(session.Run(LevelOne + "drag -0.5 2.1 0.5 2.1\nclick pause_btn\ntoggle Sound off\ntoggle Music off\n"
                    + "touch fish Cat\nwait 6\nshow\nclick ContinueButton\nwait 6\nshow"));
                Assert.Contains("PauseView_ui", shows[0]);
                Assert.DoesNotContain("VictoryView_ui", shows[0]);
                Assert.DoesNotContain("PauseView_ui", shows[1]);
                Assert.Contains("VictoryView_ui", shows[1]);

                // The switches were saved; Chapter opens the level list and Home the main view.
                shows = Shows(session.Run(Boot + "click Chapter\nclick Level1\nwait 3\nclick pause_btn\nshow\nclick ChapterButton\nshow\n"
                    + "click Level1\nwait 3\nclick pause_btn\nclick HomeButton\nshow"));
                Assert.Contains("Sound [off]", shows[0]);
                Assert.Contains("Music [off]", shows[0]);
                Assert.Contains("ChooseChapter_ui", shows[1]);
                Assert.DoesNotContain("CuttingGame_ui", shows[1]);
                Assert.Contains("MainView_ui", shows[2]);
                Assert.DoesNotContain("CuttingGame_ui", shows[2]);
            }
        }

        [Fact]
        public void TheHintIsFreeOnEarlyLevelsThenPaidWithGoldAndCutsAlongItsLine()
        {
            using (var session = new PlayerSession())
            {
                // The hint shows the stored line; the player's line along it makes the hint cut the rope.
                string[] shows = Shows(session.Run(LevelOne + "click HintAd\nwait 1\nshow\ndrag -2 2 2 2\nwait 1\nshow"));
                Assert.Contains("HintText \"FREE\"", shows[0]);
                Assert.Contains("lineObj(Clone)", shows[0]);
                Assert.DoesNotContain("lineObj(Clone)", shows[1]);
                Assert.Contains("\n  Rope 1\n", shows[1]);
                Assert.Contains(Gold("500"), shows[1]);
            }
            using (var session = new PlayerSession { RemoteConfig = "{\"FreeHint\": 0}" })
            {
                // Each paid hint costs HintCoin (100) and shows its line again.
                const string Hint = "click HintAd\nwait 1\nshow\ndrag -2 2 2 2\nwait 2\nshow\n";
                string[] shows = Shows(session.Run(LevelOne + Hint + Hint));
                Assert.Contains(Gold("400"), shows[1]);
                Assert.Contains("lineObj(Clone)", shows[2]);
                Assert.Contains(Gold("300"), shows[3]);
            }
        }

        [Fact]
        public void APaidHintWithTooLittleGoldAndNoAdOpensNoCoinAndChargesNothing()
        {
            using (var session = new PlayerSession { RemoteConfig = "{\"FreeHint\": 0, \"HintCoin\": 1000}" })
            {
                // The first press plays the rewarded video for a hint; the next one, with no video
                // loaded yet, has nothing left to pay with.
                string show = PlayerSession.LastShow(session.Run(LevelOne + "click HintAd\nclick HintAd\nwait 1\nshow"));
                Assert.Contains("HintText \"AD\"", show);
                Assert.Contains("NoCoins", show);
                Assert.Contains(Gold("500"), show);
            }
        }

        [Fact]
        public void OverTheCutLimitExtraCutsAreFreeThenPaidThenSentToTheShopOrAHintByAd()
        {
            using (var session = new PlayerSession { RemoteConfig = "{\"maxLimitedPopupWindowQty\": 1, \"maxLimitedPopupWindowCoin\": 300}" })
            {
                // Two cuts; the first line over the limit is refused, the second opens the offer. The first
                // line after a purchase cuts; the hint's first line cuts the rope.
                const string Over = "drag 3 -2 4 -2\n";
                const string Again = Over + Over + "click BuySpliceBtn\n";
                string[] shows = Shows(session.Run(Boot + LevelTwo + "drag -2 1 -2 -1\ndrag -3 0 -1 0\n" + Over + "show\n" + Over + "show\n"
                    + "click BuySpliceBtn\ndrag -2.25 1 -2.25 -1\nshow\n" + Again + "drag -1.75 1 -1.75 -1\nshow\n" + Again + "show\n"
                    + "click ShopView_ui/TopBg/Close\nclick HintBtn\nwait 1\nshow\ndrag -2 2 2 2\nwait 1\nshow"));
                Assert.Contains("SliceTimes \"2/2\"", shows[0]);
                Assert.DoesNotContain("CutCountNotice", shows[0]);
                Assert.Contains("CoinNum \"0\"", shows[1]);
                Assert.Contains("SliceTimes \"3/3\"", shows[2]);
                Assert.Contains(Gold("500"), shows[2]);
                Assert.Contains("SliceTimes \"4/4\"", shows[3]);
                Assert.Contains(Gold("200"), shows[3]);
                Assert.Contains("ShopView_ui", shows[4]);
                Assert.DoesNotContain("CutCountNotice", shows[5]);
                Assert.Contains("lineObj(Clone)", shows[5]);
                Assert.Contains("\n  Rope 1\n", shows[6]);
            }
        }
    }
}
