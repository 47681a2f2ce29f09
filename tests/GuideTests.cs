/*
 * Tests the build guide and the guide triggers, both in the shared game and in fresh host runs
 * seeded by SeedSave. The in-process test moves the coins with SetCoins to cross the trigger's
 * threshold, then clicks the bottom-bar buttons to show that the hand stays until the build toggle
 * is used. The host output is split on "> screen", so each piece after the first is one screen
 * dump in command order.
 */
using System.IO;
using Ixberex;
using SydaTia.Game;
using UnityEngine;
using Xunit;

namespace Tests
{
    public partial class GameTests
    {
        [Step]
        public void BuildGuidePointsAtTheBuildToggleUntilItIsSwitchedOnThenNeverAgain()
        {
            // 8000 coins shows no hand and 8001 does, so the trigger needs more than 8000.
            GameFixture.SetCoins(8000);
            Assert.Null(EngineLoop.Find("GuideHandPanel"));
            GameFixture.SetCoins(8001);
            var hand = EngineLoop.Find("GuideHandPanel/m_Hand");
            Assert.NotNull(hand);
            Assert.Equal(EngineLoop.Find("BottomBar/m_BtnBuild").transform.position.x, hand.transform.position.x, 3);
            // A resume starts the guides again; the running one is not started twice.
            EngineLoop.Pause(true);
            EngineLoop.Pause(false);
            // The upgrade button hides the hand but leaves guide 1 unfinished; only the build
            // toggle finishes it.
            EngineLoop.Click("BottomBar/m_BtnUpgrade");
            Assert.Null(EngineLoop.Find("GuideHandPanel"));
            Assert.False(GuideModule.IsGuideFinish(1));
            EngineLoop.Click("BottomBar/m_BtnBuild");
            Assert.True(GuideModule.IsGuideFinish(1));
            GameFixture.SetCoins(8002);
            Assert.Null(EngineLoop.Find("GuideHandPanel"));
            // Closes the build view again so that later tests start from the plain screen.
            EngineLoop.Click("BottomBar/m_BtnBuild");
            EngineLoop.Wait(0.5f);

            string dir = Path.Combine(GameFixture.TempRoot, "guide");
            GameFixture.SeedSave(dir, "10000000000000", 0);
            // The trigger looks at the coins only when they change: here at the first sale.
            string[] first = GameFixture.RunHost(dir, "wait 1\nscreen\nwait 30\nscreen\nclick m_BtnBuild\nwait 1\nscreen\n").Split("> screen");
            Assert.DoesNotContain("GuideHandPanel", first[1]);
            Assert.Contains("UIMgr/GuideHandPanel/m_Hand", first[2]);
            Assert.DoesNotContain("GuideHandPanel", first[3]);
            string second = GameFixture.RunHost(dir, "wait 1\nscreen\n");
            // The second run shows the coins as 10T and no hand, so the finished guide is kept in
            // the save.
            Assert.Contains("m_TxtGold \"10T\"", second);
            Assert.DoesNotContain("GuideHandPanel", second);
        }

        [Step]
        public void GuideTriggersReportReadinessByTheirRules()
        {
            bool? last = null;
            var build = new BuidGuideTrigger();
            // The callback keeps the last readiness reported, so each assertion reads what the
            // trigger said after the latest coin change.
            build.Start((ready, t) => last = ready);
            GameFixture.SetCoins(8000);
            Assert.False(last);
            GameFixture.SetCoins(8001);
            Assert.True(last);
            build.Stop();

            var good = new CheckGoodTirgger();
            good.SetParam(new object[] { new UINodeFinder("GamingPanel", "BottomBar/m_BtnBuild") });
            last = null;
            good.Start((ready, t) => last = ready);
            // With its node found, the trigger reports ready at once on Start.
            Assert.True(last);
            GameFixture.SetCoins(8000);
            // The trigger checks again on the panel update event, and at 8000 coins it reports not
            // ready.
            TSingleton<Ixberex.EventSystem>.S.Send(EngineEventID.OnPanelUpdate);
            Assert.False(last);
            good.Stop();

            var missing = new CheckGoodTirgger();
            missing.SetParam(new object[] { new UINodeFinder("GamingPanel", "NoSuchNode") });
            GameFixture.SetCoins(9000);
            // A node that cannot be found keeps the trigger not ready, even with 9000 coins.
            Assert.False(missing.isReady);
            GameFixture.Group.groupData.BuyGood((int)GoodsType.ShitCleaner);
            Assert.False(good.isReady);

            Assert.Equal(1, TSingleton<FarmMgr>.S.CurGroupCount);
            Assert.False(new UserTagsCheckTrigger().isReady);
        }
    }
}
