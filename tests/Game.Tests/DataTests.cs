/*
 * Checks the game's data layer in the test process. It covers login days counted from the
 * first-entry timestamp in PlayerPrefs, chapter paging and unlocks once configs and chapter tables
 * have loaded, and the level-table loaders reading and saving CSV files under
 * StreamingAssets/levelConfig per version. It also covers the mass table. Loader coroutines are
 * driven to completion with RunToEnd. Tests that write their own Version_B tables delete that
 * folder in finally, so no other test sees their files.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using ChapterConfig;
using com.puzzle.minigame.bases;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.tools;
using ConfigSettings;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The data the jobs rest on: loading, saving and the day and unlock rules.</summary>
    public class DataTests : EngineTest
    {
        /// <summary>
        /// Each loader coroutine is run to its end before the next one starts.
        /// </summary>
        void LoadProfile()
        {
            // The order of Root's start.
            Configs.InitConfig();
            MonoSingleton<AudioManager>.instance.InitAudio();
            RunToEnd(MonoSingleton<ChapterDataTools>.instance.Load());
            RunToEnd(MonoSingleton<CSVTools>.instance.LoadData());
        }

        [Fact]
        public void LoginDaysCountFromTheFirstEnterAndPagesAfterTheFirstNeedUnlocking()
        {
            // The first check reports a first login; after the day count has run once, it no
            // longer does.
            Assert.True(Utils.IsFirstLogin());
            Assert.Equal(1, Utils.GetLoginDays());
            Assert.False(Utils.IsFirstLogin());
            // A first entry two days back counts as day 3, since the entry day itself is day 1.
            PlayerPrefs.SetInt("FirstEnterGameTimeStamp", Utils.GetNowTimeStamp() - 2 * 86400);
            Assert.Equal(3, Utils.GetLoginDays());

            LoadProfile();
            // Chapters 0 to 9 fall on page 0 and chapter 10 on page 1, ten to a page.
            Assert.Equal(0, Utils.ChapterIndex2PageIndex(9));
            Assert.Equal(1, Utils.ChapterIndex2PageIndex(10));
            Assert.True(Utils.CheckUnlockChapter(0));
            // totalChapterCount is one past the last chapter index, so it is not unlocked.
            Assert.False(Utils.CheckUnlockChapter(CSVTools.totalChapterCount));
        }

        [Fact]
        public void ASecondConfigsObjectDestroyedLeavesTheFirstAsTheInstance()
        {
            Configs.InitConfig();
            Configs first = Configs.instance;
            // Instantiating the Configs object makes a second instance, destroyed at once; the
            // first must keep the static instance.
            Object.DestroyImmediate(Object.Instantiate(first.gameObject));
            Assert.Same(first, Configs.instance);
        }

        [Fact]
        public void ALevelTableSkipsItsHeaderAndAMissingOneLeavesNoLevels()
        {
            Configs.InitConfig();
            var loader = new BasicConfigLoader();
            RunToEnd(loader.Load(false));
            // Reads the same file the loader used, to compare row counts.
            string[] lines = File.ReadAllLines(loader.getFullPath);
            Assert.True(loader.isReady);
            // The header line is skipped, so a file of n lines gives n - 1 levels.
            Assert.Equal(lines.Length - 1, loader.myData.Count);
            Assert.Equal(lines[1].Split(',')[0], loader.myData[0].chapterID.ToString());

            // Version_B has no basic table here, so the load reports an error and still finishes,
            // ready and with an empty list.
            Configs.instance.VersionType = VersionType.Version_B;
            var missing = new BasicConfigLoader();
            bool reported = false;
            missing.OnLoadError += () => reported = true;
            RunToEnd(missing.Load(false));
            Assert.True(missing.isReady);
            Assert.Empty(missing.myData);
            Assert.True(reported);
        }

        [Fact]
        public void AnEmptyItemCellLosesNoOtherItemOfItsLevel()
        {
            Configs.InitConfig();
            // First data row of the current version's item table, whose cells after the id each
            // hold one item.
            string[] cells = File.ReadAllLines(new NewItemConfigLoader().getFullPath)[1].Split(',');
            string dir = Path.Combine(Application.streamingAssetsPath, "levelConfig", "Version_B");
            Directory.CreateDirectory(dir);
            try
            {
                // Writes a Version_B table with a header line and one level 7 row whose middle
                // item cell is empty.
                File.WriteAllText(Path.Combine(dir, "NewItemConfig.csv"), "Version v0.2\n7," + cells[1] + ",," + cells[2] + "\n");
                Configs.instance.VersionType = VersionType.Version_B;
                var loader = new NewItemConfigLoader();
                RunToEnd(loader.Load(false));

                // The empty cell may leave a null slot, so only named items are compared. Each
                // name is the second '+' field of its cell.
                var names = loader.myData[0].ItemsInfo.Where(x => x != null).Select(x => x.ItemName);
                Assert.Equal(new[] { cells[1].Split('+')[1], cells[2].Split('+')[1] }, names);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void LevelTablesSavedWithADecimalCommaCultureLoadTheSameNumbers()
        {
            Configs.InitConfig();
            Configs.instance.VersionType = VersionType.Version_B;
            string dir = Path.Combine(Application.streamingAssetsPath, "levelConfig", "Version_B");
            Directory.CreateDirectory(dir);
            CultureInfo culture = CultureInfo.CurrentCulture;
            // This culture writes 1.5 as 1,5 and groups thousands with dots. Culture-sensitive
            // parsing of the saved tables would therefore misread their numbers.
            var decimalComma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            decimalComma.NumberFormat.NumberDecimalSeparator = ",";
            decimalComma.NumberFormat.NumberGroupSeparator = ".";
            CultureInfo.CurrentCulture = decimalComma;
            try
            {
                // Each loader is loaded before Save and reloaded after it, so the assertions read
                // what was written to disk.
                var hints = new GameHintLoader();
                RunToEnd(hints.Load(false));
                var hint = new GameHintConfig { chapterID = 7 };
                hint.lines.Add(new GameHintConfig.line { timeLine = 1.5f, points = new[] { new Vector2(0.5f, -2f), new Vector2(2.25f, 0f) } });
                hints.Save(hint);
                RunToEnd(hints.Load(false));
                Assert.Equal(1.5f, hints.myData[0].lines[0].timeLine);
                Assert.Equal(hint.lines[0].points, hints.myData[0].lines[0].points);

                var basics = new BasicConfigLoader();
                RunToEnd(basics.Load(false));
                basics.Save(new BasicConfig { chapterID = 7, screenHeightScale = 1.5f, screenWidthScale = 0.75f, lineLimit = 2.5f, IsAutoHint = true });
                RunToEnd(basics.Load(false));
                BasicConfig basic = basics.myData[0];
                Assert.Equal(new[] { 1.5f, 0.75f, 2.5f }, new[] { basic.screenHeightScale, basic.screenWidthScale, basic.lineLimit });
                Assert.True(basic.IsAutoHint);

                var items = new NewItemConfigLoader();
                RunToEnd(items.Load(false));
                var level = new GameItemConfig { chapterID = 7 };
                level.ItemsInfo.Add(new GameItemConfig.ItemInfoConfig { ItemName = "fish", PositionX = 1.5f, LocalScaleY = 0.5f, PatrolEnable = true, PatrolToX = -1.25f, SelfRotateSpeed = 2.5f });
                items.Save(level);
                RunToEnd(items.Load(false));
                GameItemConfig.ItemInfoConfig item = items.myData[0].ItemsInfo[0];
                Assert.Equal(new[] { 1.5f, 0.5f, -1.25f, 2.5f }, new[] { item.PositionX, item.LocalScaleY, item.PatrolToX, item.SelfRotateSpeed });
            }
            finally
            {
                // Restores the culture and removes the Version_B folder even when an assertion
                // fails.
                CultureInfo.CurrentCulture = culture;
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void TheSavedMassesAreLoadedOntoTheGoods()
        {
            var masses = MonoSingleton<ResourcesConfig>.instance;
            // Three frames let the mass table load and apply before the checks.
            for (int i = 0; i < 3; i++) Engine.Step(1f / 60f);
            Assert.Contains("Box,2", File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "massConfig.csv")));
            // The Box mass written as Box,2 in massConfig.csv comes back as 2.
            Assert.Equal(2f, masses.GetBasicMass("Box"));
        }
    }
}
