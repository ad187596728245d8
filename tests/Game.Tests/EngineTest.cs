using System;
using System.Collections;
using System.IO;
using System.Reflection;
using com.puzzle.minigame.bases;
using com.puzzle.minigame.tools;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>Game code run in the test process on the engine stand-in: a fresh scene and data folder a test.</summary>
    public abstract class EngineTest : IDisposable
    {
        protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-unit-" + Guid.NewGuid().ToString("N"));

        protected EngineTest()
        {
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
            UnityEngine.Debug.Enabled = false;
            Restart();
        }

        /// <summary>A new start of the app in the same data folder.</summary>
        protected static void Restart()
        {
            Engine.Reset();
            ForgetGameStatics();
        }

        /// <summary>The game's events, and what they hold before any test runs.</summary>
        static readonly FieldInfo[] GameEvents = typeof(CSVTools).Assembly.GetType("com.puzzle.minigame.manager.NewEventManager").GetFields(BindingFlags.Public | BindingFlags.Static);
        static readonly object[] FirstGameEventValues = Array.ConvertAll(GameEvents, f => f.GetValue(null));

        /// <summary>What a fresh start of the app has: no data model, plain singleton, game event handler or loaded CSV data yet.</summary>
        static void ForgetGameStatics()
        {
            foreach (var type in typeof(CSVTools).Assembly.GetTypes())
            {
                if (!type.IsClass || type.IsAbstract || type.ContainsGenericParameters || type.GetConstructor(Type.EmptyTypes) == null) continue;
                // Model<T> keeps its object in its base, CSharpSingletion<T>.
                typeof(CSharpSingletion<>).MakeGenericType(type).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
            for (int i = 0; i < GameEvents.Length; i++) GameEvents[i].SetValue(null, FirstGameEventValues[i]);
            typeof(CSVTools).GetProperty("IsReady").GetSetMethod(true).Invoke(null, new object[] { false });
        }

        /// <summary>The player's start in the test process, up to MainView past the login bonus.</summary>
        protected static void Boot()
        {
            com.puzzle.minigame.Root.GameReady = false;
            Program.BuildScene(false);
            Engine.Advance(3f);
            Click("LoginBonusView_ui/CloseBtn");
        }

        /// <summary>The player's click command, then half a second of game time.</summary>
        protected static void Click(string node) { Program.Run(new[] { "click", node }); Engine.Advance(0.5f); }

        /// <summary>Runs a coroutine of the game's on the frame loop until it ends.</summary>
        protected static void RunToEnd(IEnumerator routine)
        {
            var host = new GameObject("host").AddComponent<Loom>();
            bool done = false;
            host.StartCoroutine(Wrap(routine, () => done = true));
            for (int i = 0; i < 600 && !done; i++) Engine.Step(1f / 60f);
            if (!done) throw new TimeoutException("the coroutine did not end");
        }

        static IEnumerator Wrap(IEnumerator routine, Action done)
        {
            yield return routine;
            done();
        }

        public void Dispose()
        {
            Engine.Reset();
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", null);
            if (Directory.Exists(DataDir)) Directory.Delete(DataDir, true);
        }
    }
}
