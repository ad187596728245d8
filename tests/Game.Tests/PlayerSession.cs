using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Starts the player (player/Program.cs) as a player would, with its own data folder, and types a script into it.</summary>
    public sealed class PlayerSession : IDisposable
    {
        /// <summary>Boot, then close the login bonus the launch opens, which brings MainView back.</summary>
        public const string Boot = "wait 3\nclick LoginBonusView_ui/CloseBtn\n";

        /// <summary>Boot, then close the launch pop-ups (the login bonus, and the offer twice), which brings MainView back.</summary>
        public const string Launch = Boot + "click SubscriptionView_ui/QuitBtn\nclick SubscriptionView_ui/QuitBtn\n";

        /// <summary>Level 2 from ChooseChapter, past its comic.</summary>
        public const string LevelTwo = "click Chapter\nclick Level2\nclick BookView(Clone)/book/Next\nwait 3\n";

        /// <summary>What each show of the script printed, in order.</summary>
        public static string[] Shows(string output)
        {
            return output.Split("> show\n").Skip(1).Select(s => s.IndexOf("\n> ") < 0 ? s : s.Substring(0, s.IndexOf("\n> ") + 1)).ToArray();
        }

        public string DataDir { get; } = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

        public string RemoteConfig { get; set; }

        /// <summary>The folder of the Player.dll to run (a copy, for a test whose game writes into its own folder).</summary>
        public string PlayerDir { get; set; } = AppContext.BaseDirectory;

        /// <summary>Runs the player on the script (one command a line; quit is added) and returns what it printed.</summary>
        public string Run(string script, string args = "")
        {
            string player = Path.Combine(PlayerDir, "Player.dll");
            var psi = new ProcessStartInfo("dotnet", "\"" + player + "\" " + args)
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
            };
            psi.Environment["GAME_DATA_DIR"] = DataDir;
            psi.Environment.Remove("GAME_REMOTE_CONFIG");
            if (RemoteConfig != null)
            {
                string file = Path.Combine(DataDir, "remote.json");
                Directory.CreateDirectory(DataDir);
                File.WriteAllText(file, RemoteConfig);
                psi.Environment["GAME_REMOTE_CONFIG"] = file;
            }
            using (var p = Process.Start(psi))
            {
                var output = p.StandardOutput.ReadToEndAsync();
                var errors = p.StandardError.ReadToEndAsync();
                p.StandardInput.Write(script.Replace("\r", "") + "\nquit\n");
                p.StandardInput.Close();
                if (!p.WaitForExit(120000))
                {
                    p.Kill(true);
                    throw new TimeoutException("the player did not quit:\n" + output.Result);
                }
                return output.Result + errors.Result;
            }
        }

        /// <summary>The lines that `show` printed last, trimmed.</summary>
        public static string LastShow(string output)
        {
            int i = output.LastIndexOf("> show\n", StringComparison.Ordinal);
            Assert.True(i >= 0, "the script has no show");
            string rest = output.Substring(i + 7);
            int end = rest.IndexOf("\n> ", StringComparison.Ordinal);
            return end < 0 ? rest : rest.Substring(0, end + 1);
        }

        public void Dispose()
        {
            if (Directory.Exists(DataDir)) Directory.Delete(DataDir, true);
        }
    }
}
