using DailyGift;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The game's own code that rests on the engine stand-in: PlayerPrefs and the frame loop.</summary>
    public class EngineRunTests : EngineTest
    {
        [Fact]
        public void DailyToolsCountsTheClaimsOfADayThroughPlayerPrefs()
        {
            Assert.True(DailyTools.TryGet("gift"));
            Assert.Equal(0, DailyTools.UpdateHistory("gift").GetTodayTimes);
            Assert.False(DailyTools.TryGet("gift"));
            Assert.Equal(1, DailyTools.UpdateHistory("gift").GetTodayTimes);

            // A claim stored the day before counts as another day's.
            var history = DailyTools.UpdateHistory("gift");
            history.LastGetTimeStamp -= 86400;
            PlayerPrefs.SetString("gift", JsonTools.Serialize(history));
            Restart();
            Assert.True(DailyTools.TryGet("gift"));
            Assert.Equal(0, DailyTools.UpdateHistory("gift").GetTodayTimes);
        }


        [Fact]
        public void ALoopingAnimationPlaysItsFramesAgainAndAgain()
        {
            var sprites = new[] { new Sprite(), new Sprite() };
            var go = new GameObject("logo");
            var image = go.AddComponent<UnityEngine.UI.Image>();
            var animation = go.AddComponent<UGUIAnimation>();
            animation.Sprites = sprites;
            animation.speed = 10;
            animation.play_loop = true;
            Engine.Step(1f / 60f);

            animation.Play(true);
            Engine.Advance(0.15f);
            Assert.Same(sprites[1], image.sprite);
            Engine.Advance(0.1f);
            Assert.Same(sprites[0], image.sprite);
            Assert.False(animation.isFinish);
        }
    }
}
