/*
 * Drives the running game through language switching, social calls, dialogs, small helpers, sound
 * cleanup and object pooling, reading each result back through the scene, PlayerPrefs or captured
 * console output. The tests share the one game booted by the fixture and run in file-then-line
 * order, so each leaves the scene in a state the later ones rely on. Logged swaps Console.Out for
 * the length of one action so that log lines can be asserted on.
 */
using System;
using System.IO;
using Ixberex;
using SydaTia.Game;
using UnityEngine;
using Xunit;

namespace Tests
{
    public partial class GameTests
    {
        static string Logged(Action a)
        {
            // The old writer is kept and put back in finally, so an action that throws still
            // leaves console output going where it went before.
            var old = Console.Out;
            var w = new StringWriter();
            Console.SetOut(w);
            try { a(); }
            finally { Console.SetOut(old); }
            return w.ToString();
        }

        [Step]
        public void SwitchLanguageReadsTheOtherLanguageFile()
        {
            var tables = GameMgr.S.GetCom<TableModule>();
            // Loading is not finished right after the call and is expected to be done two frames
            // later, so the table is read only after those frames run.
            tables.SwitchLanguage("xx");
            Assert.False(tables.isTableLoadFinish);
            EngineLoop.Frames(2);
            Assert.True(tables.isTableLoadFinish);
            Assert.Equal("MAX-XX", TDLanguageTable.Get("Max"));
            // Switches back to "en" so that later tests read the usual texts.
            tables.SwitchLanguage("en");
            EngineLoop.Frames(2);
            Assert.Equal("Max", TDLanguageTable.Get("Max"));
        }

        [Step]
        public void SocialCallsGoThroughFacebookWhichIsNeverLoggedIn()
        {
            var social = TSingleton<SocialModule>.S;
            // Both the score sync and the login event run inside Logged, because the only sign
            // that each was skipped is the console line it writes.
            string log = Logged(() =>
            {
                social.SyncScore2Social(100);
                TSingleton<Ixberex.EventSystem>.S.Send(SDKEventID.OnFBLoginEvent);
            });
            Assert.Contains("PostScore skipped: not logged in", log);
            Assert.Contains("RefreshRankScore skipped: not logged in", log);
            Assert.Null(social.GetNextUserInfoBeyondScore(100));
            Assert.Null(social.GetSelfUserInfo());
        }

        [Step]
        public void DialogsRunTheirCallbacksAndClose()
        {
            int ok = 0, cancel = 0;
            // The casts to Action pick the delegate type the panel's open arguments get; the first
            // runs on OK and the second on Cancel.
            TMonoSingleton<UIMgr>.S.OpenPanel(UIID.MessageShowPanel, "Sure?", (Action)(() => ok++), (Action)(() => cancel++));
            Assert.Equal("Sure?", GameFixture.Text("MessageShowPanel/m_DescText"));
            EngineLoop.Click("MessageShowPanel/m_OkButton");
            Assert.Equal(1, ok);
            Assert.Null(EngineLoop.Find("MessageShowPanel"));
            TMonoSingleton<UIMgr>.S.OpenPanel(UIID.MessageShowPanel, "Again?", (Action)(() => ok++), (Action)(() => cancel++));
            EngineLoop.Click("MessageShowPanel/m_CancelButton");
            // ok is still 1 after Cancel, so Cancel ran only its own callback.
            Assert.Equal(1, ok);
            Assert.Equal(1, cancel);
            Assert.Null(EngineLoop.Find("MessageShowPanel"));

            TMonoSingleton<UIMgr>.S.OpenPanel(UIID.ScoreFloatMsgPanel, "+50", 3f);
            Assert.Equal("+50", GameFixture.Text("ScoreFloatMsgPanel/m_FloatMsgLabel"));
            // At 0.15 s the label is expected to be part way along its rise, strictly between y
            // 0.1 and 2.9, and after 0.45 s in all the whole panel is gone.
            EngineLoop.Wait(0.15f);
            float y = EngineLoop.Find("ScoreFloatMsgPanel/m_FloatMsgLabel").transform.position.y;
            Assert.InRange(y, 0.1f, 2.9f);
            EngineLoop.Wait(0.3f);
            Assert.Null(EngineLoop.Find("ScoreFloatMsgPanel"));

            UIUtils.ShowFloatingMsg("Hello farm");
            Assert.Equal("Hello farm", GameFixture.Text("FloatMessagePanel/m_Item(Clone)"));
        }

        [Step]
        public void HelpersReplaceBlendStoreAndVibrate()
        {
            var drama = GameMgr.S.AddCom<PoltProcessModule>();
            Assert.Equal("Hi MeadowFox!", drama.ProcessDrama("Hi <user_name>!"));

            // With three colors at t 0.75, the expected r of 1 and g of 0.5 are what a point
            // halfway between red and white gives, which fits the colors being spread evenly over
            // 0 to 1.
            var c = ColorGradientHelper.CalcualteColor(new[] { Color.black, new Color(1, 0, 0, 1), Color.white }, 0.75f);
            Assert.Equal(1f, c.r, 3);
            Assert.Equal(0.5f, c.g, 3);
            // With two colors, t 1 must give the last color exactly, so b is compared with no
            // tolerance.
            Assert.Equal(Color.white.b, ColorGradientHelper.CalcualteColor(new[] { Color.black, Color.white }, 1f).b);

            // The stored value is inverted: turning the buzzer off writes 1 to BUZZER and turning
            // it on writes 0.
            TSingleton<Setting>.S.isBuzzerAble = false;
            Assert.Equal(1, PlayerPrefs.GetInt("BUZZER"));
            Assert.False(TSingleton<Setting>.S.isBuzzerAble);
            TSingleton<Setting>.S.isBuzzerAble = true;
            Assert.Equal(0, PlayerPrefs.GetInt("BUZZER"));

            int before = Handheld.vibrateCount;
            TSingleton<UtilityMgr>.S.Vibrate();
            Assert.Equal(before + 1, Handheld.vibrateCount);
        }

        [Step]
        public void PlayedSoundsAreRemovedAndPopMessagesKeepOnePoolRoot()
        {
            EngineLoop.Click("m_BtnSettings");
            Assert.NotNull(EngineLoop.Find("AudioMgr/Sound:sfx_button"));
            EngineLoop.Click("SettingPanel/m_BtnClose");
            // Five seconds are enough for the button sound to finish and its object to be removed,
            // while the music object stays.
            EngineLoop.Wait(5);
            Assert.Null(EngineLoop.Find("AudioMgr/Sound:sfx_button"));
            Assert.NotNull(EngineLoop.Find("AudioMgr/Music:BGM_MAIN"));

            for (int i = 0; i < 3; i++)
            {
                Vector3 p = CowPoint();
                EngineLoop.Tap(p.x, p.y);
                EngineLoop.Wait(10);
            }
            int roots = 0;
            // Each of the three taps uses the pop-message pool; counting its root by name checks
            // that the pool is made once and then reused.
            foreach (Transform t in TMonoSingleton<GameObjectPoolMgr>.S.transform) if (t.name == "[Pool]PopMsgPool") roots++;
            Assert.Equal(1, roots);
        }
    }
}
