using System;
using DailyGift;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The game's own code that rests on the engine stand-in: PlayerPrefs and delayed calls.</summary>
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
        public void ADelayedCallCanScheduleItselfAgainUnderItsId()
        {
            int calls = 0;
            Action again = null;
            again = () => { calls++; Utils.DelayCallByUpdate(7, 0.1f, again); };
            Utils.DelayCallByUpdate(7, 0.1f, again);
            for (int i = 0; i < 60; i++) Engine.Step(1f / 60f);
            Assert.True(calls >= 3, calls + " calls");
        }

    }
}
