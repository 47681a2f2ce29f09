using System.IO;
using Ixberex;
using SydaTia.Game;
using UnityEngine;
using Xunit;

namespace Tests
{
    [Collection("Game")]
    public class StartTests
    {
        [Step]
        public void BootOpensGamingPanelForANewPlayer()
        {
            Assert.Null(EngineLoop.Find("LogoPanel"));
            Assert.NotNull(GameFixture.Panel<GamingPanel>(UIID.GamingPanel));
            Assert.Equal("1000", GameFixture.Text("GamingPanel/Top/m_TxtGold"));
            var cow = GameFixture.Group.cow;
            Assert.Equal(string.Format("{0}/{1}", (long)cow.Current, (long)cow.Capacity), GameFixture.Text("m_TxtTotalMilk"));
            Assert.NotNull(EngineLoop.Find("AudioMgr/Music:BGM_MAIN"));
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
            Assert.Equal("NoSuchKey", TDLanguageTable.Get("NoSuchKey"));
        }
    }
}
