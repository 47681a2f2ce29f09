/*
 * Event keys for the game's EventSystem. UpgradeItem listens for OnCoinsAdd and OnUpgradePreview
 * and sends OpenBuildField and OnCowUnlock, and UpgradePanel sends OnUpgradePreview.
 */
namespace SydaTia.Game
{
    public enum EventID
    {
        None,
        GroupUpgrade,
        OnCoinsAdd,
        OnUpgradePreview,
        MilkBurstCd,
        MilkRecover,
        ShowCarLeaveImg,
        ChangeSkin,
        BuildGuide,
        OnViewBonusAd,
        OnPurchaseFinshed,
        OnCowUnlock,
        OnGroupSwitch,
        OpenCowField,
        OpenBuildField,
        GuidHandHide,
        /// <summary>
        /// Max is last and equals 16, the number of members before it.
        /// </summary>
        Max,
    }
}
