/*
 * Fills a goods purchase row for the current group. Its title and description come from a
 * '|'-split language entry, and its price comes from the goods table. The button shows the price
 * until the group has bought the maximum, then shows Unlocked. It is enabled only while more can
 * be bought and coins cover the price.
 */
using UnityEngine;
using Ixberex;

namespace SydaTia.Game
{
    public class GoodsUpgradeUpdater : ButtonUpdater
    {

        public GoodsUpgradeUpdater()
        {
        }

        public override void UpdateButtonUI(UpgradeItem item, UpgradeHandler handler)
        {
			string[] langs = Ixberex.TDLanguageTable.Get(handler.itemConf.keyName).Split('|');

			item.txtUp.text = langs[0];
			item.txtDesc.text = langs[1];
            Ixberex.BigInteger price = TDGoodsTable.GetGoodConfByName(handler.itemConf.keyName).numPrice;
            bool canUpgrade = true;
            GoodsType type = UnityExtensions.GetStringEnum<GoodsType>(handler.itemConf.keyName);
            // The purchase limit is checked against the current group's data, so the same goods
            // can show differently in another group.
            if (!TSingleton<GoodsMgr>.S.IsGroupGoodMaxBought(TSingleton<FarmMgr>.S.CurGroup.groupData, type))
            {
                item.SetMoneyIconState(UpgradeItem.UpgradeButtonType.Upgrades);
                item.txtButton.text = string.Format("{0}", StringHelper.FormatBigMoney(price));
            }
            else
            {
                canUpgrade = false;
                item.SetMoneyIconState(UpgradeItem.UpgradeButtonType.Normal);
                item.txtButton.text = Ixberex.TDLanguageTable.Get("Unlocked");
            }

            // The price is compared even after the maximum is reached, but canUpgrade being false
            // already keeps the button disabled.
            item.btnConfirm.interactable = canUpgrade && PlayerInfoMgr.playerCoins >= price;
        }
    }
}
