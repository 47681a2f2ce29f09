using System;
using System.IO;
using System.Net;
using System.Text;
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
            string first = GameFixture.RunHost(dir, "wait 1\nclick m_BtnSettings\nclick m_RateButton\nclick SettingPanel/m_BtnClose\nwait 1\n" +
                "click m_BtnUpgrade\nclick item6/btnConfirm\nclick m_BtnBuild\nclick item0/btnConfirm\nwait 2\nscreen\n");
            Assert.True(File.Exists(Path.Combine(dir, "GameData.json")));
            string second = GameFixture.RunHost(dir, "wait 2\nscreen\nclick m_BtnUpgrade\nscreen\n");
            Assert.DoesNotContain("first time play", second);
            string coins = "m_TxtGold \"" + StringHelper.FormatBigMoney(new BigInteger(10000000000000 + 1000 - 100 - 1000)) + "\"";
            Assert.Contains(coins, first);
            Assert.Contains(coins, second);
            Assert.Contains("MilkingGroup0(Clone)/SceneItem_Fangzi", second);
            Assert.Contains("m_TxtBurstNum \"30\"", second);
            Assert.Contains("m_TxtRecoverNum \"30\"", second);
            Assert.Contains("item6/LvlBadge/txtLvl \"Lvl.2\"", second);
        }

        [Step]
        public void DirtyDataIsSavedUnderTheDataFolder()
        {
            PlayerInfoMgr.AddCoins(7);
            EngineLoop.Wait(1.1f);
            string json = File.ReadAllText(Path.Combine(Environment.GetEnvironmentVariable("GAME_DATA_DIR"), "GameData.json"));
            Assert.Contains("\"strCoins\": \"" + GameFixture.Coins + "\"", json);
        }

        static string GetNetTime(string host)
        {
            Environment.SetEnvironmentVariable("GAME_WEB_HOST", host);
            bool done = false;
            string result = "unset";
            TMonoSingleton<NetworkTimer>.S.GetNetTime(t => { result = t; done = true; });
            for (int i = 0; i < 200000 && !done; i++) EngineLoop.Frame();
            Environment.SetEnvironmentVariable("GAME_WEB_HOST", "127.0.0.1:9");
            Assert.True(done);
            return result;
        }

        [Step]
        public void NetworkTimeSetsInNetOnlyWhenTheServerAnswers()
        {
            Assert.Null(GetNetTime("127.0.0.1:9"));
            Assert.False(GameMgr.s_GameInNet);

            var listener = new HttpListener();
            int port = new System.Random().Next(20000, 40000);
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            listener.BeginGetContext(ar =>
            {
                var ctx = listener.EndGetContext(ar);
                byte[] body = Encoding.UTF8.GetBytes("0=1797589292391");
                ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.Close();
            }, null);
            try
            {
                Time.timeScale = 0f;
                Assert.Equal("1797589292391", GetNetTime("127.0.0.1:" + port));
                Assert.True(GameMgr.s_GameInNet);
            }
            finally
            {
                Time.timeScale = 1f;
                listener.Stop();
            }
        }

        static void StampMinutesAgo(int minutes)
        {
            PlayerPrefs.SetString("LastPlayTime", (long.Parse(UnityExtensions.GetTimeStamp()) - minutes * 60000L).ToString());
            EngineLoop.Pause(true);
            EngineLoop.Pause(false);
        }

        [Step]
        public void ResumeAfterTimeAwayPaysTheBaseRewardPerMinute()
        {
            GameFixture.Frozen(() =>
            {
                long reward = TMonoSingleton<GameplayMgr>.S.GetBaseRewardMoney() * 10;
                Assert.True(reward > 0);
                StampMinutesAgo(10);
                Assert.Equal(StringHelper.FormatBigMoney(reward), GameFixture.Text("TimeRewardPanel/m_TextGold"));
                var coins = GameFixture.Coins;
                EngineLoop.Click("TimeRewardPanel/m_BtnGet");
                Assert.Null(EngineLoop.Find("TimeRewardPanel"));
                Assert.Equal((long)coins + reward, (long)GameFixture.Coins);

                StampMinutesAgo(10);
                coins = GameFixture.Coins;
                EngineLoop.Click("TimeRewardPanel/m_BtnDoubleGet");
                EngineLoop.Frames(2);
                Assert.Equal((long)coins + 2 * reward, (long)GameFixture.Coins);
                Assert.Null(EngineLoop.Find("TimeRewardPanel"));

                StampMinutesAgo(10);
                coins = GameFixture.Coins;
                EngineLoop.Key("Escape");
                EngineLoop.Key("Escape");
                Assert.Equal((long)coins + reward, (long)GameFixture.Coins);
                EngineLoop.Click("TimeRewardPanel/m_BtnGet");
                Assert.Equal((long)coins + reward, (long)GameFixture.Coins);

                StampMinutesAgo(4);
                Assert.Null(EngineLoop.Find("TimeRewardPanel"));
            });
        }

        [Step]
        public void SettingsStoreTheTogglesAndTheRateButtonGrants()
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
            Assert.Equal(0, PlayerPrefs.GetInt("SoundOpenState", 1));
            Assert.Equal(0, PlayerPrefs.GetInt("MusicOpenState", 1));
            Assert.Equal(0, PlayerPrefs.GetInt("BuzzState", 1));
            Assert.False(TMonoSingleton<AudioMgr>.S.isSoundEnable);
            Assert.False(EngineLoop.Find("AudioMgr/Music:BGM_MAIN").GetComponent<AudioSource>().isPlaying);

            GameFixture.Frozen(() =>
            {
                var coins = GameFixture.Coins;
                int burst = GameFixture.Farm.burstNum;
                EngineLoop.Click("m_RateButton");
                Assert.Equal((long)coins + 10000000000000, (long)GameFixture.Coins);
                Assert.Equal(burst + 30, (int)GameFixture.Farm.burstNum);
            });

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
            string output = GameFixture.RunHost(Path.Combine(GameFixture.TempRoot, "rate"),
                "wait 178\nscreen\nwait 4\nscreen\nclick m_BtnCommond\nwait 61\nscreen\n");
            string[] screens = output.Split("> screen");
            Assert.DoesNotContain("SuggestionPanel", screens[1]);
            Assert.Contains("UIMgr/SuggestionPanel", screens[2]);
            Assert.Contains("OpenURL market://details?id=", screens[2]);
            Assert.DoesNotContain("UIMgr/SuggestionPanel", screens[3]);
            Assert.Contains("record_rate_1202\t-1", File.ReadAllText(Path.Combine(GameFixture.TempRoot, "rate", "playerprefs.txt")));
        }
    }
}
