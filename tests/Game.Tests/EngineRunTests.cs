using DailyGift;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The game's own code that rests on the engine stand-in: PlayerPrefs, coroutines, delayed Destroy.</summary>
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
        public void LoadingViewAnimatesItsTextAndGoesHalfASecondAfterLoading()
        {
            // A fresh start: the first loading view of the process has not gone yet.
            typeof(LoadingView).GetField("hasInit", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
            var view = Object.Instantiate(Resources.Load<GameObject>("prefabs/views/LoadingView"));
            var text = view.transform.Find("progressBar/LoadingText").GetComponent<Text>();
            Engine.Step(1f / 60f);
            string first = text.text;
            Engine.Advance(0.5f);
            Assert.NotEqual(first, text.text);
            Assert.StartsWith("Now Loading.", text.text);

            LoadingView.DestroyLoadingView();
            Engine.Advance(0.4f);
            Assert.True(view != null);
            Engine.Advance(0.2f);
            Assert.True(view == null);
        }
    }
}
