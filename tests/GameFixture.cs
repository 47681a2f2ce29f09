using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using Ixberex;
using SydaTia.Game;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCaseOrderer("Tests.ByLineOrderer", "tests")]

namespace Tests
{
    /// <summary>A test that runs in the order of its file name, then its line.</summary>
    [XunitTestCaseDiscoverer("Xunit.Sdk.FactDiscoverer", "xunit.execution.{Platform}")]
    public class StepAttribute : FactAttribute
    {
        public StepAttribute([CallerFilePath] string file = "", [CallerLineNumber] int line = 0) { }
    }

    public class ByLineOrderer : ITestCaseOrderer
    {
        public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases) where TTestCase : ITestCase
        {
            return testCases.Select(t => new { t, a = t.TestMethod.Method.GetCustomAttributes(typeof(StepAttribute)).First().GetConstructorArguments().ToArray() })
                .OrderBy(x => Path.GetFileName((string)x.a[0]), StringComparer.Ordinal).ThenBy(x => (int)x.a[1]).Select(x => x.t);
        }
    }

    /// <summary>Boots the game once through AppLoader, in a fresh GAME_DATA_DIR.</summary>
    public class GameFixture
    {
        public readonly string DataDir;
        public static string TempRoot = Path.Combine(Path.GetTempPath(), "dairy-test-" + Guid.NewGuid().ToString("N"));
        /// <summary>The screen dump right after the boot.</summary>
        public static string BootScreen;

        public GameFixture()
        {
            DataDir = Path.Combine(TempRoot, "game");
            Directory.CreateDirectory(DataDir);
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
            Environment.SetEnvironmentVariable("GAME_WEB_HOST", "127.0.0.1:9");
            // A last-play stamp a minute back, as after a short first session: the start then takes
            // the branch that every later start takes.
            StampMinutesAgo(DataDir, 1);
            new GameObject("AppLoader").AddComponent<AppLoader>();
            for (int i = 0; i < 600 && TMonoSingleton<UIMgr>.S.FindPanel(UIID.GamingPanel) == null; i++) EngineLoop.Frame();
            EngineLoop.Wait(1f);
            BootScreen = EngineLoop.Dump();
        }

        public static T Panel<T>(UIID id) where T : AbstractPanel { return TMonoSingleton<UIMgr>.S.FindPanel(id) as T; }
        public static string Text(string path) { return EngineLoop.Find(path).GetComponent<UnityEngine.UI.Text>().text; }
        public static BigInteger Coins { get { return PlayerInfoMgr.playerCoins; } }
        public static FarmData Farm { get { return DataClassHandler<GameData>.data.farmData; } }
        public static MilkingGroup Group { get { return TSingleton<FarmMgr>.S.CurGroup; } }

        /// <summary>Runs a with the game's time stopped, so no coin lands meanwhile.</summary>
        public static void Frozen(Action a)
        {
            Time.timeScale = 0f;
            try { a(); }
            finally { Time.timeScale = 1f; }
        }

        /// <summary>Sets the coins to n through the game's own AddCoins.</summary>
        public static void SetCoins(long n)
        {
            PlayerInfoMgr.AddCoins(-1 * Coins);
            PlayerInfoMgr.AddCoins(n);
        }

        /// <summary>Screen point of a world position (the game's camera at rest).</summary>
        public static Vector3 ScreenOf(Vector3 world)
        {
            return TMonoSingleton<CameraControl>.S.gameplayCamera.WorldToScreenPoint(world);
        }

        /// <summary>Writes a last-play stamp MINUTES back into the PlayerPrefs file of dataDir.</summary>
        public static void StampMinutesAgo(string dataDir, int minutes)
        {
            Directory.CreateDirectory(dataDir);
            File.WriteAllText(Path.Combine(dataDir, "playerprefs.txt"), "LastPlayTime\t" + StampAgo(minutes) + "\n");
        }

        /// <summary>The game's last-play stamp MINUTES back.</summary>
        public static string StampAgo(int minutes)
        {
            return (long.Parse(UnityExtensions.GetTimeStamp()) - minutes * 60000L).ToString();
        }

        /// <summary>Starts the host once in dataDir so that it saves, then sets the saved coins and item counts.</summary>
        public static void SeedSave(string dataDir, string coins, int items)
        {
            RunHost(dataDir, "wait 1\n");
            string file = Path.Combine(dataDir, "GameData.json");
            string json = Regex.Replace(File.ReadAllText(file), "\"strCoins\": \"\\d+\"", "\"strCoins\": \"" + coins + "\"");
            File.WriteAllText(file, Regex.Replace(json, "\"(burst|drier|recover)Num\": \\d+", "\"$1Num\": " + items));
        }

        /// <summary>Runs the host program with the commands on stdin and returns what it printed.</summary>
        public static string RunHost(string dataDir, string commands, string webHost = "127.0.0.1:9")
        {
            var psi = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "example.dll"))
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false,
            };
            psi.Environment["GAME_DATA_DIR"] = dataDir;
            psi.Environment["GAME_WEB_HOST"] = webHost;
            using (var p = Process.Start(psi))
            {
                p.StandardInput.Write(commands);
                p.StandardInput.Close();
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output;
            }
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture> { }
}
