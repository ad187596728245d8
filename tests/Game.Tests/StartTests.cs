using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void BootOpensMainViewWithTheGold()
        {
            using (var session = new PlayerSession())
            {
                string show = PlayerSession.LastShow(session.Run("wait 3\nshow"));

                Assert.DoesNotContain("LoadingView", show);
                Assert.Contains("MainView_ui", show);
                Assert.Contains("Begin_Game [button]", show);
                Assert.Contains("Text \"500\"", show);
            }
        }
    }
}
