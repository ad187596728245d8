using System;
using System.Linq;
using com.puzzle.minigame.bases;
using com.puzzle.minigame.manager;
using DailyGift;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The game's own code that rests on the engine stand-in: PlayerPrefs, delayed calls, the frame loop and audio sources.</summary>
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

        static string[] Playing()
        {
            return MonoSingleton<AudioManager>.instance.GetComponentsInChildren<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name).OrderBy(n => n, StringComparer.Ordinal).ToArray();
        }

        [Fact]
        public void TheBeachLoopLeavesCoinsAndEffectsASourceAndStopsWithTheSounds()
        {
            var audio = MonoSingleton<AudioManager>.instance;
            GameSetting.InitConfig();
            audio.InitAudio();

            // A level starts before any sound has played; a stopped coin sound takes its source along.
            audio.StopEffectMusic("Sfx_beach");
            AudioManager.OnGoldChange();
            audio.StopEffectMusic("Sfx_Coin");
            AudioManager.OnGoldChange();
            Assert.Equal(new[] { "Sfx_Coin" }, Playing());
            Engine.Advance(1.5f);

            // The launch's beach loop, then a coin and an effect beside it.
            audio.PlayEffectMusicLoop("Sfx_beach");
            AudioManager.OnGoldChange();
            audio.PlayEffectMusic("Sfx_fracture");
            Assert.Equal(new[] { "Sfx_Coin", "Sfx_beach", "Sfx_fracture" }, Playing());

            // Switching sounds off, with idle sources after the loop's, stops the loop.
            Engine.Advance(1.5f);
            audio.UseSounds = false;
            Assert.Empty(Playing());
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
