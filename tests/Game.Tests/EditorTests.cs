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
                    // The cat and a target from their palettes, each dragged to its place; the hint line is the cut
                    // through the first item of the Item palette, placed for it (a cut item leaves the level).
                    string edit = session.Run("wait 3\nclick Tabs/Player\nclick Player/Viewport/Content/ItemBtn(Clone)\ndrag 0 0 0 -3\n" +
                        "click Tabs/Enemy\nclick Enemy/Viewport/Content/ItemBtn(Clone)\ndrag 0 0 1 2\n" +
                        "click Tabs/Item\nclick Item/Viewport/Content/ItemBtn(Clone)\ndrag -2 0 2 0\nclick Control/Save\nshow", "--editor");
                    Assert.Contains("Hint \"Level 4 saved\"", PlayerSession.LastShow(edit));
                    string items = File.ReadAllText(Path.Combine(player, "StreamingAssets", "levelConfig", "Version_A", "NewItemConfig.csv"));
                    Assert.Contains("+Cat+0+UI+-5+0+-3+", items);

                    // The game lists it after its three levels; the free hint replays the line, and the target reaching
                    // the cat wins.
                    string play = session.Run("wait 3\nclick LoginBonusView_ui/CloseBtn\nclick Chapter\nclick Level4\nwait 1\n" +
                        "click HintAd\nwait 10\nshow\ndrag -2 0 2 0\ntouch character Cat\nwait 6\nshow");
                    string level = play.Substring(play.IndexOf("> show\n"));
                    Assert.Contains("LevelText \"4\"", level);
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
