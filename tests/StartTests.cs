/*
 * Checks what a fresh boot shows and what the loaded data tables hold: the first step reads the
 * text dump of the boot screen, the live gaming panel and the pick bar, and the second asserts row
 * counts and lookups of the tables.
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
        public void BootOpensGamingPanelForANewPlayer()
        {
            string boot = GameFixture.BootScreen;
            Assert.DoesNotContain("LogoPanel", boot);
            Assert.Contains("UIMgr/GamingPanel/Top/m_TxtGold \"1000\"\n", boot);
            // The milk amount can differ, so only its form is checked: a whole number over a cap
            // of 100.
            Assert.Matches("m_TxtTotalMilk \"[0-9]+/100\"", boot);
            Assert.Contains("AudioMgr/Music:BGM_MAIN\n", boot);
            Assert.NotNull(GameFixture.Panel<GamingPanel>(UIID.GamingPanel));

            // With the one cow, tapping its face in the pick bar leaves the bar at its start.
            EngineLoop.Click("m_ToggleGrp/m_Item(Clone)/btnPick");
            EngineLoop.Wait(0.3f);
            Assert.Equal(0f, EngineLoop.Find("m_Scroll").GetComponent<UnityEngine.UI.ScrollRect>().horizontalNormalizedPosition);
        }

        [Step]
        public void TablesAreReadWithTheirRows()
        {
            Assert.Equal(3, TDCowsTable.count);
            Assert.Equal(36, TDGroupUpgradesTable.count);
            Assert.Equal(12, TDGroupUpgradesTable.GetUpgrades(0).Count);
            Assert.Equal(4, TDSceneItemsTable.GetSceneItemsByGroup(0).Count);
            Assert.Equal(2, TDConstTable.QueryInt(ConstType.LEVELUP_RATE, 0));
            Assert.Equal("Max", TDLanguageTable.Get("Max"));
            // An unknown key comes back unchanged, so a missing text shows its own key.
            Assert.Equal("NoSuchKey", TDLanguageTable.Get("NoSuchKey"));
        }
    }
}
