/*
 * Fills an ad-reward upgrade row using the configured language entry split on '|'. The confirm
 * button is always enabled.
 */
using UnityEngine;
using Ixberex;

namespace SydaTia.Game
{
    public class ADUpgradeUpdater : ButtonUpdater
    {
        public ADUpgradeUpdater()
        {
        }

        public override void UpdateButtonUI(UpgradeItem item, UpgradeHandler handler)
        {
            string[] langs = TDLanguageTable.Get(handler.itemConf.keyName).Split('|');

            item.SetMoneyIconState(UpgradeItem.UpgradeButtonType.Ad);
            item.txtUp.text = langs[0];
            // The second text part takes the reward money, which is 600 times the base reward: a
            // base of 5 becomes 3000 before big-money formatting.
            item.txtDesc.text = string.Format(langs[1],
                string.Format("{0}", StringHelper.FormatBigMoney(TMonoSingleton<GameplayMgr>.S.GetBaseRewardMoney() * 600)));
            item.txtButton.text = TDLanguageTable.Get("Get");
            item.btnConfirm.interactable = true;
        }
    }
}
