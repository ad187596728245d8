using System;
using System.IO;
using Xunit;

namespace Game.Tests
{
    /// <summary>J26: the level editor (the player with --editor) saves a chapter that the game then plays.</summary>
    public class EditorTests
    {
        [Fact]
        public void ALevelPlacedAndHintedInTheEditorIsSavedAndPlaysInTheGame()
        {
            // The editor writes the chapter tables into the player's StreamingAssets, so it runs on a copy of the player.
            string player = Path.Combine(Path.GetTempPath(), "game-editor-" + Guid.NewGuid().ToString("N"));
            foreach (string file in Directory.GetFiles(AppContext.BaseDirectory, "*", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(player, Path.GetRelativePath(AppContext.BaseDirectory, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            try
            {
                using (var session = new PlayerSession { PlayerDir = player })
                {
                    // The cat and a target from their palettes, each dragged to its place; a hint line is a cut
                    // through an item of the Item palette, placed for it (a cut item leaves the level). The first
                    // line is cleared and the last one deleted, so the second is the level's hint, timed from the clear.
                    const string CutAnItem = "click Tabs/Item\nclick Item/Viewport/Content/ItemBtn(Clone)\n";
                    string edit = session.Run("wait 3\nclick Tabs/Player\nclick Player/Viewport/Content/ItemBtn(Clone)\ndrag 0 0 0 -3\n" +
                        "click Tabs/Enemy\nclick Enemy/Viewport/Content/ItemBtn(Clone)\ndrag 0 0 1 2\n" + CutAnItem + "drag -2 0.2 2 0.2\n" +
                        "click Control/ClearHint\n" + CutAnItem + "drag -2 0 2 0\n" + CutAnItem + "drag -2 0.1 2 0.1\nclick Control/DeleteHint\n" +
                        "click Control/SaveMass\nclick Control/Save\nshow", "--editor");
                    Assert.Contains("Hint \"Level 12 saved\"", PlayerSession.LastShow(edit));
                    string tables = Path.Combine(player, "StreamingAssets", "levelConfig", "Version_A");
                    Assert.Contains("+Cat+0+UI+-5+0+-3+", File.ReadAllText(Path.Combine(tables, "NewItemConfig.csv")));
                    Assert.Matches("\n11\\+1\\.\\d+\\+-2\\+0\\+[^,]*$", File.ReadAllText(Path.Combine(tables, "GameHintConfig.csv")));
                    Assert.Contains("character,", File.ReadAllText(Path.Combine(player, "StreamingAssets", "massConfig.csv")));

                    // The game lists it on the second page, bought with a push of 1500 gold; the free hint replays the
                    // line, and the target reaching the cat wins.
                    session.RemoteConfig = "{\"init\": {\"from\": \"push\", \"picstyle\": \"a\", \"push_reward\": \"1500\"}}";
                    string play = session.Run("wait 3\nclick GetItem/CloseButton\nclick LoginBonusView_ui/CloseBtn\nclick Chapter\nclick NextPageBtn\n" +
                        "click UnlockBtn\nclick Level12\nwait 1\nclick HintAd\nwait 10\nshow\ndrag -2 0 2 0\ntouch character Cat\nwait 6\nshow");
                    string level = play.Substring(play.IndexOf("> show\n"));
                    Assert.Contains("LevelText \"12\"", level);
                    Assert.Contains("CutGameGit\n  Cat\n  character\n  lineObj(Clone)\n", level);
                    Assert.Contains("VictoryView_ui", PlayerSession.LastShow(play));
                }
            }
            finally
            {
                Directory.Delete(player, true);
            }
        }
    }
}

namespace Game.Tests
{
    using UnityEngine;

    /// <summary>J26 in the test process: the editor's items.</summary>
    public class EditorItemTests : EngineTest
    {
        [Fact]
        public void ACopyAfterADeletionTakesAnIdNoLiveItemHas()
        {
            var box = new GameObject("Box").AddComponent<GameItemOperation>();
            var other = new GameObject("Box").AddComponent<GameItemOperation>();
            int first = box.Copy().GetComponent<GameItemOperation>().SceneID;
            Object.Destroy(other.gameObject);
            Engine.Step(1f / 60f);
            Assert.NotEqual(first, box.Copy().GetComponent<GameItemOperation>().SceneID);
        }
    }
}
