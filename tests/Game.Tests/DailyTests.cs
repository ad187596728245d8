/*
 * Drives the daily features end to end. Most tests run a script of wait, click, drag, touch and
 * show commands in a PlayerSession, some after seeding PlayerPrefs.json in its data directory, and
 * match the view trees that each show prints. ShowBefore cuts the output at a command's echoed ">
 * command" line and takes the last tree before it, while LastShow takes the final tree. The
 * remaining tests boot the game in the test process and move its clock by hand. OtherViewsTests
 * opens views through EventManager the way the game does.
 */
using System;
using System.IO;
using System.Reflection;
using Assets.Script.DailyAttendance;
using Assets.SimpleLocalization;
using com.puzzle.minigame;
using com.puzzle.minigame.bases;
using com.puzzle.minigame.framework.models;
using com.puzzle.minigame.framework.view;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.model;
using com.puzzle.minigame.views;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.PlayerSession;

namespace Game.Tests
{
    /// <summary>J16 to J21: login bonus, daily challenge, daily sign-in, hourly gift, rate us and leaderboard, typed into the player (or run in the test process).</summary>
    public class DailyTests : EngineTest
    {
        /// <summary>
        /// Script that wins a level in these tests. It waits 3 seconds to settle, drags
        /// horizontally from (-0.5, 2.1) to (0.5, 2.1), sends the touch command between fish and
        /// Cat, then waits 3 more seconds for the victory view.
        /// </summary>
        const string WinLevel = "wait 3\ndrag -0.5 2.1 0.5 2.1\ntouch fish Cat\nwait 3\n";
        /// <summary>
        /// The same win from a fresh launch: Begin_Game starts the first level before WinLevel
        /// plays it.
        /// </summary>
        const string WinFirstLevel = Launch + "click Begin_Game\n" + WinLevel;

        /// <summary>Stores PlayerPrefs before the run, as the game stores them.</summary>
        static void StorePrefs(PlayerSession session, object prefs)
        {
            // The session's data directory may not exist before its first Run; CreateDirectory
            // does nothing when it already exists.
            Directory.CreateDirectory(session.DataDir);
            // Each property of the anonymous object becomes a PlayerPrefs key, so callers name
            // properties exactly as the game's keys. A nested JSON value, as for LOGIN_DATE_KEY,
            // is stored as a string.
            File.WriteAllText(Path.Combine(session.DataDir, "PlayerPrefs.json"), JsonConvert.SerializeObject(prefs));
        }

        /// <summary>What the last show before the given command printed.</summary>
        static string ShowBefore(string output, string command) { return PlayerSession.LastShow(output.Substring(0, output.IndexOf("> " + command + "\n"))); }

        /// <summary>
        /// Converts a local time to Unix seconds using the local offset, truncated to int. For
        /// example, Stamp(DateTime.Now.AddDays(-1)) is about 86400 less than now.
        /// </summary>
        static int Stamp(DateTime time) { return (int)new DateTimeOffset(time).ToUnixTimeSeconds(); }

        [Fact]
        public void LoginBonusChecksInDoublesByAdAndClaimsAMissedDayOnceADay()
        {
            using (var session = new PlayerSession())
            {
                // First login two days ago: today is day 3, days 1 and 2 were missed.
                StorePrefs(session, new { LOGIN_DATE_KEY = JsonConvert.SerializeObject(new { value = DateTime.Now.AddDays(-2).ToFileTimeUtc() }) });
                // First run: launch, check in, take the bonus doubled by the ad, cancel the
                // next-level page, and show the main view.
                string first = session.Run("wait 3\nshow\nclick BonusCheckInBtn\nshow\nclick GetBonusPage/ButtonGrid/ADBtn\nclick NewLevelPage/CancelBtn\nshow");
                string launch = ShowBefore(first, "click BonusCheckInBtn");
                // A first login two days ago makes today day 3 of 7, and today's tile is the
                // check-in button.
                Assert.Contains("DateInfo \"3/7\"", launch);
                Assert.Contains("BonusCheckInBtn [button]\n              BonusDay \"Today\"", launch);
                string notice = ShowBefore(first, "click GetBonusPage/ButtonGrid/ADBtn");
                // The notice offers 200 and shows 400 once doubled by the ad.
                Assert.Contains("GetCoinInfo \"200\"", notice);
                Assert.Contains("Coin \"400\"", notice);
                string main = PlayerSession.LastShow(first);
                Assert.DoesNotContain("LoginBonusView_ui", main);
                Assert.Contains("MainView_ui", main);
                // Gold 900 is the starting 500 plus the doubled 400.
                Assert.Contains("Text \"900\"", main);

                // The same day again: today's bonus is taken, a missed day is claimed by ad and the
                // next-level page starts the game.
                string second = session.Run("wait 3\nclick BonusCheckInBtn\nclick BonusWatchADBtn\nclick GetBonusPage/ButtonGrid/ConfirmBtn\nclick NewLevelPage/ConfirmBtn\nwait 1\nshow");
                // A click on a missing node prints an error line and the script goes on, so this
                // line proves that today's check-in is gone.
                Assert.Contains("! no active object BonusCheckInBtn", second);
                string game = PlayerSession.LastShow(second);
                Assert.Contains("CuttingGame_ui", game);
                // Gold goes from 900 to 1000, so the missed day claimed by ad adds 100.
                Assert.Contains("Text \"1000\"", game);
            }
        }

        [Fact]
        public void DailyChallengeOpensDaysByDateKeepsStarsAndGatesVipLevels()
        {
            using (var session = new PlayerSession())
            {
                // First start yesterday: the second day is open.
                StorePrefs(session, new { FirstEnterGameTimeStamp = Stamp(DateTime.Now.AddDays(-1)) });
                // Plays day 2's first level, which is open because the first entry was yesterday,
                // then goes back and tries day 1's third level, which raises the subscription
                // view. It clicks QuitBtn twice, wins day 1's first level and presses Next.
                string output = session.Run(Launch + "click ChallengeBtn\nclick Day1/DayLevels/DayLevelBtn0\n" + WinLevel +
                                            "click VictoryBackBtn\nclick Day0/DayLevels/DayLevelBtn2\nshow\n" +
                                            "click SubscriptionView_ui/QuitBtn\nclick SubscriptionView_ui/QuitBtn\nclick Day0/DayLevels/DayLevelBtn0\n" + WinLevel +
                                            "click NextLevelBtn\nwait 1\nshow");
                string show = Shows(output)[0];
                // After one win the total counter reads 1/6, while day 2's own counter reads 1/5
                // and its won level carries Star01.
                Assert.Contains("TotalNumText \"1/6\"", show);
                Assert.Contains("Day1\n              DayNumText \"2\"\n              DayLevelNumText \"1/5\"\n              DayLevels\n                DayLevelBtn0 [button]\n                  DayLevelBg\n                  LevelNumText \"1\"\n                  Star01\n", show);
                // Day 1's third level is gated, so clicking it opens the subscription offer
                // instead of the game.
                Assert.Contains("SubscriptionView_ui", show);

                // Day 2's level had no next one; after day 1's first level, Next plays its second.
                string next = PlayerSession.LastShow(output);
                Assert.Contains("CuttingGame_ui", next);
                Assert.Contains("LevelText \"2\"", next);
                Assert.DoesNotContain("DailyChallengeView_ui", next);
            }
        }

        [Fact]
        public void LockedChallengeLevelsDoNotStart()
        {
            using (var session = new PlayerSession())
            {
                // On the first day only day 1 is open and its second level is locked, so neither
                // click may start a game.
                string output = session.Run(Launch + "click ChallengeBtn\nclick Day0/DayLevels/DayLevelBtn1\nclick Day1/DayLevels/DayLevelBtn0\nwait 2\nshow");
                string show = PlayerSession.LastShow(output);
                Assert.Contains("DailyChallengeView_ui", show);
                // The unopened day 2 shows an h:m:s countdown instead of its levels.
                Assert.Matches("Day1\n +DayNumText \"2\"\n +CountDownText \"\\d+:\\d+:\\d+\"", show);
                Assert.DoesNotContain("CuttingGame_ui", show);
                // A locked level must not fall through to the VIP offer either.
                Assert.DoesNotContain("SubscriptionView_ui", show);
                // The days are laid out once: the countdown's ticks on the same day rebuild nothing.
                Assert.Equal(2, output.Split("currrentDay:1\n").Length);
            }
        }

        [Fact]
        public void SignInOpensOnItsLevelAndPaysOnceADayDoubledByVideo()
        {
            // The remote config pushes the sign-in view on level 1, so it opens after the first
            // win.
            using (var session = new PlayerSession { RemoteConfig = "{\"SignInPush\": 1}" })
            {
                // Wins level 1 and takes the sign-in reward doubled by video, then replays and
                // wins again to check that the view does not return.
                string output = session.Run(WinFirstLevel + "show\nclick DailyGiftView_ui/BackGround/VideoButton\nwait 2\nclick RePlayBtn\n" + WinLevel + "show");
                string sign = ShowBefore(output, "click DailyGiftView_ui/BackGround/VideoButton");
                // The plain sign pays 100 and the video pays 200.
                Assert.Contains("Sign [button]\n          Text \"+100\"", sign);
                Assert.Contains("VideoText \"+200\"", sign);
                string again = PlayerSession.LastShow(output);
                Assert.Contains("VictoryView_ui", again);
                Assert.DoesNotContain("DailyGiftView_ui", again);
                // Gold 700 is the starting 500 plus the video's 200, and the replay's win brings
                // no second sign-in.
                Assert.Contains("Text \"700\"", again);

                // The next day (the sign history a day older) SignBtn opens day 2, which pays once.
                string prefsFile = Path.Combine(session.DataDir, "PlayerPrefs.json");
                var prefs = JsonConvert.DeserializeObject<System.Collections.Generic.Dictionary<string, object>>(File.ReadAllText(prefsFile));
                // The key is read with its trailing space, as stored. The history is itself a JSON
                // string inside the prefs file.
                var history = JsonConvert.DeserializeObject<System.Collections.Generic.Dictionary<string, int>>((string)prefs["SignHistory "]);
                // Moving both day counters back by one makes the history look a day older, so
                // today is the next sign day.
                history["StartFromDayStamp"]--;
                history["LastSignDay"]--;
                prefs["SignHistory "] = JsonConvert.SerializeObject(history);
                // Written back before the next Run, which reads this file on launch.
                File.WriteAllText(prefsFile, JsonConvert.SerializeObject(prefs));
                // SignBtn opens the view by hand this time. Sign pays, and a second SignBtn click
                // must not leave the view open.
                output = session.Run(Launch + "click SignBtn\nshow\nclick Sign\nclick SignBtn\nwait 2\nshow");
                // Day 2's tile offers +1000 and carries the Today marker.
                Assert.Matches("Day2\n.*\n.*\n.*\n.*GiftText \"\\+1000\"\n +Today\n", ShowBefore(output, "click Sign"));
                string paid = PlayerSession.LastShow(output);
                Assert.DoesNotContain("DailyGiftView_ui", paid);
                // 1700 is the first run's 700 plus day 2's 1000, paid once.
                Assert.Contains("Gold [button]\n        Text \"1700\"", paid);
            }
        }

        [Fact]
        public void SigningWithNoBonusesGivesAnEmptyBonus()
        {
            // A fresh tool with no bonuses set up still returns a result from SignNow.
            var result = new DailyAttendanceTools(SignType.IgnoreMissDay).SignNow();
            Assert.Equal(0, result.Bonus.CoinNumber + result.Bonus.ItemId);
        }

        [Fact]
        public void HourlyGiftPaysAndThenCountsDown()
        {
            using (var session = new PlayerSession())
            {
                // Claims the hourly gift, waits, then opens the gift button again.
                string output = session.Run(Launch + "click GiftBtn\nshow\nclick GiftPopUp/GetButton\nwait 3\nclick GiftBtn\nshow");
                Assert.Contains("Text \"GET 100 COINS\"", ShowBefore(output, "click GiftPopUp/GetButton"));
                string show = PlayerSession.LastShow(output);
                // Gold rises from 500 to 600 by the gift's 100.
                Assert.Contains("Gold [button]\n        Text \"600\"", show);
                // The countdown starts at 60:00, and the wait may have ticked it into 59:xx.
                Assert.Matches("TimeText \"(60:00|59:\\d\\d)\"", show);
                Assert.DoesNotContain("GiftPopUp", show);
            }
        }

        [Fact]
        public void TheHourlyGiftCountdownStaysWhenTheLanguageChanges()
        {
            // Boots the game in the test process, so its clock moves only through Engine.Advance.
            Boot();
            // After 2.5 seconds the gift is ready and its label reads Ready.
            Engine.Advance(2.5f);
            // The Text is held so the checks below read the same component across the claim and
            // the language switch.
            Text time = GameObject.Find("MainView_ui/GiftBtn/TimeText").GetComponent<Text>();
            Assert.Equal("Ready", time.text);

            // Program.Run takes the same commands as a player script, here clicking through to
            // claim the gift.
            Program.Run(new[] { "click", "MainView_ui/GiftBtn" });
            Program.Run(new[] { "click", "GiftPopUp/GetButton" });
            Engine.Advance(1.5f);
            Assert.Matches("^(60:00|59:\\d\\d)$", time.text);
            try
            {
                // Changing the language relocalizes texts, and the countdown must keep its digits.
                LocalizationManager.Language = "Portuguese";
                Assert.Matches("^(60:00|59:\\d\\d)$", time.text);
            }
            finally
            {
                // Restores English so later tests in the same process see English texts.
                LocalizationManager.Language = "English";
            }
        }

        [Fact]
        public void RateUsOnItsLevelOpensTheStoreAtFiveStars()
        {
            // RatePush lists level 1, so the rate view opens after the first win.
            using (var session = new PlayerSession { RemoteConfig = "{\"RatePush\": {\"RatePush\": [\"1\"]}}" })
            {
                string output = session.Run(WinFirstLevel + "click StarGround/Star5\nclick MessageGround/RateButton\nshow");
                // Five stars make the Rate button print the store link as an OpenURL line.
                Assert.Contains("OpenURL: market://details?id=com.puzzle.minigame", output);
                Assert.DoesNotContain("RateUsView_ui", PlayerSession.LastShow(output));
            }
        }

        [Fact]
        public void RateUsComesBackADayLaterAndBelowFiveStarsOpensNothing()
        {
            using (var session = new PlayerSession())
            {
                // A rate prompt answered a day ago, stored as a string stamp, lets the view return
                // today.
                StorePrefs(session, new { RateUS = Stamp(DateTime.Now.AddDays(-1)).ToString() });
                string output = session.Run(WinFirstLevel + "click StarGround/Star4\nclick MessageGround/RateButton\nshow");
                // Below five stars, the Rate click prints a thanks line right after its echo and
                // opens no link.
                Assert.Contains("> click MessageGround/RateButton\nError: Thanks", output);
                Assert.DoesNotContain("OpenURL", output);
                Assert.DoesNotContain("RateUsView_ui", PlayerSession.LastShow(output));
            }
        }

        [Fact]
        public void LeaderboardUploadsTheReachedLevelAndShowsIt()
        {
            using (var session = new PlayerSession())
            {
                // Wins, backs out through the chapter page to the main view, and opens the
                // leaderboard.
                string output = session.Run(WinFirstLevel + "click VictoryBackBtn\nclick ChooseChapter_ui/BackBtn\nclick LeaderboardBtn");
                // The upload and the listing print in this order, with the same score.
                Assert.Contains("[PlayGames] score 0 uploaded to YOUR_LEADERBOARD_ID\n[PlayGames] leaderboard:\n[PlayGames]   YOUR_LEADERBOARD_ID: 0", output);
            }
        }

        [Fact]
        public void UnlockingADayOpensTheFirstLevelOfEveryDayUpToIt()
        {
            var data = new UserChallengeChapterData();
            // Unlocking day 2 with true opens every day up to it, each on its first level.
            data.UnLockDay(2, true);
            Assert.True(data.DayIsUnLock(1) && data.CheckDayLevelIsUnlock(1, 0));
            // Days past the unlocked one stay shut, along with their first level.
            Assert.False(data.DayIsUnLock(3) || data.CheckDayLevelIsUnlock(3, 0));
        }
    }

    /// <summary>J27: FailView, SaleView and ChallengeView, which the game opens only through EventManager, on the booted game.</summary>
    public class OtherViewsTests : EngineTest
    {
        /// <summary>
        /// Opens a view through EventManager as the game does, then runs half a second so its
        /// opening finishes before the checks.
        /// </summary>
        static void Open(ViewType view) { CSharpSingletion<EventManager>.Instance.OpenView(view); Engine.Advance(0.5f); }

        static string TextOf(string node) { return GameObject.Find(node).GetComponent<Text>().text; }

        [Fact]
        public void FailSaleAndChallengeViewsOpenAndTheirButtonsWork()
        {
            Boot();
            // MainView is closed first, so the later checks that Back reopens it mean something.
            BaseView<MainView>.instance.CloseView();

            Open(ViewType.FailView);
            // Opening FailView itself sets the play state to Fail.
            Assert.Equal(PlayState.Fail, CuttingGameData.Instance.PlayState);
            // The stage text follows the current chapter index.
            Assert.Equal("Stage " + Model<MyUserData>.Instance.UserNowChapterIndex, TextOf("FailView_ui/BackGround/StageText"));
            // A view's path whose first part names no node is looked up by its last part.
            var findFirst = typeof(BaseView<FailView>).GetMethod("FindFirst", BindingFlags.NonPublic | BindingFlags.Instance);
            // Dialog names no node under the view, so FindFirst resolves the path by StageText
            // alone.
            Assert.Same(GameObject.Find("FailView_ui/BackGround/StageText").transform, findFirst.Invoke(BaseView<FailView>.instance, new object[] { "Dialog/StageText" }));
            Engine.Advance(2f);
            // Two seconds into the view, the remaining time reads 3 S.
            Assert.Equal("3 S", TextOf("FailView_ui/BackGround/RemainTimeText"));
            Click("FailView_ui/BackGround/NoButton");
            Assert.False(BaseView<FailView>.instance.isOpenView);

            Open(ViewType.SaleView);
            // Approves the next purchase of vip.weekly, so the Free button's buy succeeds.
            CodelessIAPStoreListener.ApproveNextPurchaseForTest("vip.weekly");
            Click("SaleView_ui/BackGround/FreeButton");
            // The approved purchase makes the user VIP.
            Assert.True(Model<MyUserData>.Instance.IsVip);
            Click("SaleView_ui/BackGround/BackButton");
            Assert.False(BaseView<SaleView>.instance.isOpenView);
            // Back from the sale view reopens MainView.
            Assert.True(BaseView<MainView>.instance.isOpenView);

            // MainView is closed again, so the test can check that the challenge view's Back
            // reopens it.
            BaseView<MainView>.instance.CloseView();
            Open(ViewType.ChallengeView);
            Assert.True(BaseView<ChallengeView>.instance.isOpenView);
            Click("ChallengeView_ui/BackButton");
            Assert.False(BaseView<ChallengeView>.instance.isOpenView);
            Assert.True(BaseView<MainView>.instance.isOpenView);
        }
    }
}
