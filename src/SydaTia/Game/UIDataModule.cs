/*
 * Registers UI panels with UIDataTable by id and resource path. RegisterStaticPanel is static, so
 * it can be called without an instance; it registers only the logo panel, with AB mode off.
 * OnComAwake registers the engine, SDK and game panels with AB mode on. Both paths set the same
 * path prefix templates first.
 */
using Ixberex;

namespace SydaTia.Game
{
    public class UIDataModule:AbstractModule
    {
        public static void RegisterStaticPanel()
        {
            InitUIPath();
            UIDataTable.SetABMode(false);
            UIDataTable.AddPanelData(UIID.LogoPanel, null, "LogoPanel/LogoPanel", true, 0);
        }

        protected override void OnComAwake()
        {
            InitUIPath();
            RegisterAllPanel();
        }

        private static void InitUIPath()
        {
            // The {0} placeholder takes a panel path such as "Common/MsgBoxPanel", giving
            // "Resources/UI/Panels/Common/MsgBoxPanel".
            PanelData.PREFIX_PATH = "Resources/UI/Panels/{0}";
            PageData.PREFIX_PATH = "Resources/UI/Panels/{0}";
        }

        private void RegisterAllPanel()
        {
            // Set before any registration in this method; RegisterStaticPanel sets it to false
            // instead.
            UIDataTable.SetABMode(true);

            //----------engine----------
            UIDataTable.AddPanelData(EngineUI.FloatMessagePanel, null, "Common/FloatMessagePanel");
            UIDataTable.AddPanelData(EngineUI.MsgBoxPanel, null, "Common/MsgBoxPanel");

            UIDataTable.AddPanelData(EngineUI.HighlightMaskPanel, null, "Guide/HighlightMaskPanel", true, 0);
            UIDataTable.AddPanelData(EngineUI.GuideHandPanel, null, "Guide/GuideHandPanel", true, 0);

            UIDataTable.AddPanelData(EngineUI.MaskPanel, null, "Common/MaskPanel");
            UIDataTable.AddPanelData(EngineUI.ColorFadeTransition, null, "Common/ColorFadeTransition");

            //----------sdk-----------
            UIDataTable.AddPanelData(SDKUI.AdTestPanel, null, "Common/AdTestPanel", true, 0);
            UIDataTable.AddPanelData(SDKUI.NativeBannerTestPanel, null, "Common/NativeBannerTestPanel", true, 0);
            // AdDisplayer is the only panel here given false for this flag, with no number after
            // it.
            UIDataTable.AddPanelData(SDKUI.AdDisplayer, null, "Common/AdDisplayer",false);
            UIDataTable.AddPanelData(SDKUI.FBTestPanel, null, "Common/FBTestPanel", true, 0);
            UIDataTable.AddPanelData(SDKUI.FBLoginPanel, null, "Facebook/FBLoginPanel", true, 0);
            UIDataTable.AddPanelData(SDKUI.FBLogoutPanel, null, "Facebook/FBLogoutPanel", true, 0);
            UIDataTable.AddPanelData(SDKUI.FBPlayerInfoPanel, null, "Facebook/FBPlayerInfoPanel", true, 0);
            UIDataTable.AddPanelData(SDKUI.FBRankPanel, null, "Facebook/FBRankPanel", true, 0);

            //----------game--------
            UIDataTable.AddPanelData(UIID.PopMsgPanel,null, "GamePanel/PopMsgPanel");
            UIDataTable.AddPanelData(UIID.SettingPanel,null,"GamePanel/SettingPanel");
            UIDataTable.AddPanelData(UIID.GamingPanel,null,"GamePanel/GamingPanel");
            UIDataTable.AddPanelData(UIID.UpgradePanel,null,"GamePanel/UpgradePanel");
            UIDataTable.AddPanelData(UIID.TimeRewardPanel,null,"GamePanel/TimeRewardPanel",true,0);
            UIDataTable.AddPanelData(UIID.MessageShowPanel,null,"GamePanel/MessageShowPanel",true,0);
            UIDataTable.AddPanelData(UIID.ScoreFloatMsgPanel,null,"GamePanel/ScoreFloatMsgPanel",true,0);
            UIDataTable.AddPanelData(UIID.HelpPanel,null,"GamePanel/HelpPanel");
            UIDataTable.AddPanelData(UIID.SuggestionPanel,null,"GamePanel/SuggestionPanel");
        }
    }
}
