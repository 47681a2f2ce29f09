/*
 * Handles the bonus upgrade entry. A click plays the base click sound, then calls the reward-ad
 * method on the item's key name, which reports back through OnShowAdCallBack. The callback pays
 * out only when the ad both showed and granted its reward. It picks coins or a farm item count by
 * reward ID, then logs the success.
 */
using System;
using System.Collections.Generic;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
	public class BonusUpgradeHandler : UpgradeHandler
	{
		private static Dictionary<string,int> nm;
		public BonusUpgradeHandler(){}

		public override void OnUpgradeClick (int index)
		{
			base.OnUpgradeClick (index);
			m_Conf.keyName.ClickRewardBonus(OnShowAdCallBack);
		}

		private void OnShowAdCallBack(bool isShowSuccess, bool isRewardSuccess, string rewardID)
        {
            if (isShowSuccess && isRewardSuccess)
            {
                // Random.Range with int bounds excludes the upper bound, so num is 1, 2 or 3. Only
                // the milk and recover rewards use it.
                int num = UnityEngine.Random.Range(1, 4);
                TSingleton<EventSystem>.S.Send(EventID.OnViewBonusAd);
                switch (rewardID)
                {
                    case "Bonus_0":
                    case "Bonus_1":
                    case "Bonus_2":
                    case "Bonus_3":
                    case "Bonus_Gold":
                        // Pays 600 times the base reward money; for example, a base of 10 gives
                        // 6000 coins.
                        PlayerInfoMgr.AddCoins(TMonoSingleton<GameplayMgr>.S.GetBaseRewardMoney() * 600);
                        break;
                    case "Bonus_BurstMilk":
                        DataClassHandler<GameData>.data.farmData.AddBurstNum(num);
                        ShowAdEffect(num);
                        break;
                    case "Bonus_DryMilk":
                        DataClassHandler<GameData>.data.farmData.AddDrierNum(num);
                        ShowAdEffect(num);
                        break;
                    case "Bonus_Recover":
                        DataClassHandler<GameData>.data.farmData.AddRecoverNum(num);
                        ShowAdEffect(num);
                        break;
                    default:
                        // Any other reward ID pays the configured IAP gold amount, with 0 as the
                        // lookup default.
                        PlayerInfoMgr.AddCoins(TDConstTable.QueryInt(ConstType.IAP_GOLD_NUM, 0));
                        break;
                }
                TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("BonusSuccGet", rewardID);
            }
        }

        /// <summary>
        /// Closes the upgrade panel, then plays the gaming panel's ad effect for the granted count
        /// and this item's key.
        /// </summary>
        private void ShowAdEffect(int num)
        {
            UIMgr uiMgr = TMonoSingleton<UIMgr>.S;

            UpgradePanel upanel = uiMgr.FindPanel(UIID.UpgradePanel) as UpgradePanel;

            upanel.OnClickCloseBtn();

            GamingPanel gmp = uiMgr.FindPanel(UIID.GamingPanel) as GamingPanel;

            gmp.ShowAdEffect(num,m_Conf.keyName);
        }
	}
}
