/*
 * Identifiers of UI panels. UpgradePanel looks up GamingPanel by its id through UIMgr.FindPanel
 * and casts the result to GamingPanel.
 */
namespace SydaTia.Game
{
    public enum UIID
    {
        SettingPanel,
        GamingPanel,
        UpgradePanel,
        TimeRewardPanel,
        HelpPanel,
        SuggestionPanel,
        MsgBoxPanel,
        LogoPanel,
        MessageShowPanel,
        ScoreFloatMsgPanel,
        PopMsgPanel,
    }
}
