/*
 * Tests saving and restoring, time-away rewards, the rating prompt and the settings and help
 * panels. Some of it runs in the shared game and some in separate host processes, each in its own
 * folder under TempRoot. A host run takes its commands on stdin and prints screen dumps; the tests
 * split that output on "> screen", so piece n is the nth dump and piece 0 is the output before any
 * dump. Each folder is seeded with SeedSave or StampMinutesAgo before the host starts, so the host
 * reads a known save and last-play stamp. In-process tests move time with EngineLoop.Wait and act
 * out leaving and coming back with a pause followed by a resume.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Ixberex;
using SydaTia.Game;
using UnityEngine;
using Xunit;

namespace Tests
{
    public partial class GameTests
    {
        [Step]
        public void ASecondStartInTheSameFolderRestoresTheFarm()
        {
            string dir = Path.Combine(GameFixture.TempRoot, "save");
            // Seeds 10000000000000 coins and 30 of each item.
            GameFixture.SeedSave(dir, "10000000000000", 30);
            // The rate button opens the store page and grants nothing. The last purchase is the
            // last command: only the save at quit keeps it.
            string first = GameFixture.RunHost(dir, "wait 1\nclick m_BtnSettings\nclick m_RateButton\nclick SettingPanel/m_BtnClose\nwait 1\n" +
                "click m_BtnUpgrade\nclick item6/btnConfirm\nclick m_BtnBuild\nclick item0/btnConfirm\nclick m_BtnStore\nclick item4/btnConfirm\n");
            Assert.Contains("OpenURL market://details?id=", first);
            // The second run has four screens: at start, after 130 s, in the upgrade view and in
            // the store view.
            string[] second = GameFixture.RunHost(dir, "wait 1\nscreen\nwait 130\nscreen\nclick m_BtnUpgrade\nscreen\nclick m_BtnStore\nscreen\n").Split("> screen");
            Assert.DoesNotContain("first time play", second[0]);
            // The three purchases are expected to cost 6100 in all, so the coins are
            // 10000000000000 minus 100, 1000 and 5000, shown in the game's money format.
            Assert.Contains("m_TxtGold \"" + StringHelper.FormatBigMoney(new BigInteger(10000000000000 - 100 - 1000 - 5000)) + "\"", second[1]);
            Assert.Contains("MilkingGroup0(Clone)/SceneItem_Fangzi", second[1]);
            // Counts of 30 are the seeded values, so the first run used no item.
            Assert.Contains("m_TxtBurstNum \"30\"", second[1]);
            Assert.Contains("m_TxtRecoverNum \"30\"", second[1]);
            // The bug cleaner bought before the restart still keeps the mosquitoes away.
            Assert.DoesNotContain("/Mosquito @", second[2]);
            // Level 2 on item6 and the Unlocked label on item4 show that the purchases made before
            // the restart were kept.
            Assert.Contains("item6/LvlBadge/txtLvl \"Lvl.2\"", second[3]);
            Assert.Contains("item4/btnConfirm/txtButton \"Unlocked\"", second[4]);
        }

        [Step]
        public void DirtyDataIsSavedEverySecondAndWhenTheGamePauses()
        {
            // The save file is in the fixture's data folder, which is read back from the
            // environment variable the fixture set.
            string file = Path.Combine(Environment.GetEnvironmentVariable("GAME_DATA_DIR"), "GameData.json");
            PlayerInfoMgr.AddCoins(7);
            // Waiting 1.1 s covers the once-a-second save of dirty data.
            EngineLoop.Wait(1.1f);
            Assert.Contains("\"strCoins\": \"" + GameFixture.Coins + "\"", File.ReadAllText(file));

            PlayerInfoMgr.AddCoins(7);
            EngineLoop.Pause(true);
            // Pausing saves right away, with no wait.
            Assert.Contains("\"strCoins\": \"" + GameFixture.Coins + "\"", File.ReadAllText(file));
            string milk = GameFixture.Text("m_TxtTotalMilk");
            // While the game is paused, the total milk text must not change over 10 s.
            EngineLoop.Wait(10);
            Assert.Equal(milk, GameFixture.Text("m_TxtTotalMilk"));
            EngineLoop.Pause(false);
        }

        [Step]
        public void PlayTimeIsStampedEveryMinute()
        {
            // A tiny stamp makes any new stamp larger, so a value above 1 after 61 s shows that a
            // minute stamp was written.
            PlayerPrefs.SetString("LastPlayTime", "1");
            EngineLoop.Wait(61);
            Assert.True(long.Parse(GameData.LastPlayTimeString) > 1);
        }

        [Step]
        public void AResumeStartsTheMinuteTimerAnewSoTheRatingPromptComesThreeMinutesLater()
        {
            // With 1 stored, the pause and resume below start the minute timer anew; the prompt
            // must be absent at 121 s and present at 181 s.
            PlayerPrefs.SetFloat("record_rate_1202", 1);
            EngineLoop.Pause(true);
            EngineLoop.Pause(false);
            EngineLoop.Wait(121);
            Assert.Null(EngineLoop.Find("SuggestionPanel"));
            EngineLoop.Wait(60);
            Assert.NotNull(EngineLoop.Find("SuggestionPanel"));
            // Closing the prompt keeps it from covering later tests.
            EngineLoop.Click("SuggestionPanel/m_BtnClose");
            EngineLoop.Wait(0.5f);
        }

        /// <summary>Starts the stand-in clock server on a free port and returns its host:port.</summary>
        static Process StartClockServer(out string host)
        {
            // The script path is resolved from the test output folder, four levels up.
            string script = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../stubs/clock_server.py"));
            var p = Process.Start(new ProcessStartInfo("python3", script + " 0") { RedirectStandardOutput = true, UseShellExecute = false });
            // The argument 0 lets the server pick a free port; the port is taken as the last
            // space-separated word of the server's first output line.
            host = "127.0.0.1:" + p.StandardOutput.ReadLine().Split(' ').Last();
            return p;
        }

        [Step]
        public void AStartAfterTimeAwayDoublesTheRewardOnlyOnline()
        {
            // Both runs get the same commands: a screen, the double button, the plain button, then
            // a screen after one second.
            string commands = "wait 1\nscreen\nclick TimeRewardPanel/m_BtnDoubleGet\nclick TimeRewardPanel/m_BtnGet\nwait 1\nscreen\n";
            string host;
            string online;
            using (var server = StartClockServer(out host))
            {
                string dir = Path.Combine(GameFixture.TempRoot, "online");
                GameFixture.StampMinutesAgo(dir, 10);
                online = GameFixture.RunHost(dir, commands, host);
                // The server is killed inside the using, so the offline run below finds no clock
                // server.
                server.Kill();
            }
            GameFixture.StampMinutesAgo(Path.Combine(GameFixture.TempRoot, "offline"), 10);
            string offline = GameFixture.RunHost(Path.Combine(GameFixture.TempRoot, "offline"), commands);

            // The reward is read from the online panel, and the offline panel is expected to show
            // the same amount.
            long reward = long.Parse(System.Text.RegularExpressions.Regex.Match(online, "m_TextGold \"([0-9]+)\"").Groups[1].Value);
            Assert.Matches("Network time: [0-9]{13}", online);
            Assert.Contains("Ads stand-in: showing", online);
            // Online the double button works, so the coins are the 1000 starting coins plus twice
            // the reward; offline that button is not interactable and only the plain reward is
            // paid.
            Assert.Contains("m_TxtGold \"" + (1000 + 2 * reward) + "\"", online.Split("> screen")[2]);
            Assert.Contains("Network time: none", offline);
            Assert.Contains("m_TextGold \"" + reward + "\"", offline);
            Assert.Contains("not interactable", offline);
            Assert.Contains("m_TxtGold \"" + (1000 + reward) + "\"", offline.Split("> screen")[2]);
        }

        static void StampMinutesAgo(int minutes)
        {
            // Writes the stamp and then pauses and resumes, so the game checks the time away on
            // the resume.
            PlayerPrefs.SetString("LastPlayTime", GameFixture.StampAgo(minutes));
            EngineLoop.Pause(true);
            EngineLoop.Pause(false);
        }

        [Step]
        public void ResumeAfterTimeAwayPaysTheBaseRewardPerMinuteOnceOnTheBackKey()
        {
            // Frozen stops game time, so no coin lands between reading the coins and checking
            // them.
            GameFixture.Frozen(() =>
            {
                // Ten minutes away pay ten times the base reward.
                long reward = TMonoSingleton<GameplayMgr>.S.GetBaseRewardMoney() * 10;
                Assert.True(reward > 0);
                StampMinutesAgo(10);
                Assert.Equal(StringHelper.FormatBigMoney(reward), GameFixture.Text("TimeRewardPanel/m_TextGold"));
                var coins = GameFixture.Coins;
                // The first Back closes the panel, and after the second Back the coins have risen
                // by the reward exactly once.
                EngineLoop.Key("Escape");
                Assert.Null(EngineLoop.Find("TimeRewardPanel"));
                EngineLoop.Key("Escape");
                Assert.Equal((long)coins + reward, (long)GameFixture.Coins);

                // Four minutes away is expected to open no reward panel.
                StampMinutesAgo(4);
                Assert.Null(EngineLoop.Find("TimeRewardPanel"));
            });
        }

        [Step]
        public void SettingsStoreTheToggles()
        {
            EngineLoop.Click("m_BtnSettings");
            Assert.NotNull(EngineLoop.Find("MaskPanel"));
            Assert.Equal("On", GameFixture.Text("m_SoundToggle/m_TxtSoundState"));
            EngineLoop.Click("m_SoundToggle");
            EngineLoop.Click("m_MusicToggle");
            EngineLoop.Click("m_BuzzToggle");
            Assert.Equal("Off", GameFixture.Text("m_SoundToggle/m_TxtSoundState"));
            Assert.Equal("Off", GameFixture.Text("m_MusicToggle/m_TxtMusicState"));
            Assert.Equal("Off", GameFixture.Text("m_BuzzToggle/m_TxtBuzzState"));
            // The default of 1 makes a missing key fail the check, so only a stored 0 passes.
            Assert.Equal(0, PlayerPrefs.GetInt("SoundOpenState", 1));
            Assert.Equal(0, PlayerPrefs.GetInt("MusicOpenState", 1));
            Assert.Equal(0, PlayerPrefs.GetInt("BuzzState", 1));
            Assert.False(TMonoSingleton<AudioMgr>.S.isSoundEnable);
            Assert.False(EngineLoop.Find("AudioMgr/Music:BGM_MAIN").GetComponent<AudioSource>().isPlaying);

            // Turning the toggles back on brings the music back and leaves later tests with sound
            // on.
            EngineLoop.Click("m_SoundToggle");
            EngineLoop.Click("m_MusicToggle");
            EngineLoop.Click("m_BuzzToggle");
            Assert.True(EngineLoop.Find("AudioMgr/Music:BGM_MAIN").GetComponent<AudioSource>().isPlaying);
            EngineLoop.Click("SettingPanel/m_BtnClose");
            EngineLoop.Wait(0.5f);
            Assert.Null(EngineLoop.Find("SettingPanel"));
            Assert.Null(EngineLoop.Find("MaskPanel"));

            EngineLoop.Click("m_BtnSettings");
            Assert.Equal("On", GameFixture.Text("m_SoundToggle/m_TxtSoundState"));
            // The inside close button closes the panel as well.
            EngineLoop.Click("m_BtnCloseInside");
            EngineLoop.Wait(0.5f);
            Assert.Null(EngineLoop.Find("SettingPanel"));
        }

        [Step]
        public void HelpOpensAtTheTopAndBothButtonsCloseIt()
        {
            foreach (string close in new[] { "HelpPanel/m_BtnClose", "m_BtnCloseInside" })
            {
                EngineLoop.Click("m_btnHelp");
                Assert.NotNull(EngineLoop.Find("MaskPanel"));
                // A vertical normalized position of 1 is the top of a ScrollRect.
                Assert.Equal(1f, EngineLoop.Find("HelpPanel/m_ScrollRect").GetComponent<UnityEngine.UI.ScrollRect>().verticalNormalizedPosition);
                EngineLoop.Click(close);
                EngineLoop.Wait(0.5f);
                Assert.Null(EngineLoop.Find("HelpPanel"));
                Assert.Null(EngineLoop.Find("MaskPanel"));
            }
        }

        [Step]
        public void RatingPromptOpensAtTheThirdMinuteOnce()
        {
            // The fresh folder has no seed, so the minute timer starts when the host starts.
            string output = GameFixture.RunHost(Path.Combine(GameFixture.TempRoot, "rate"),
                "wait 178\nscreen\nwait 4\nscreen\nclick m_BtnCommond\nwait 61\nscreen\n");
            string[] screens = output.Split("> screen");
            // 178 s shows no prompt and 182 s shows it, so the prompt opens during the third
            // minute.
            Assert.DoesNotContain("SuggestionPanel", screens[1]);
            Assert.Contains("UIMgr/SuggestionPanel", screens[2]);
            Assert.Contains("OpenURL market://details?id=", screens[2]);
            // After the click the pref holds -1, and the prompt stays closed for another 61 s.
            Assert.DoesNotContain("UIMgr/SuggestionPanel", screens[3]);
            Assert.Contains("record_rate_1202\t-1", File.ReadAllText(Path.Combine(GameFixture.TempRoot, "rate", "playerprefs.txt")));
        }
    }
}
