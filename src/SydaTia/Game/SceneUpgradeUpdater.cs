/*
 * Fills an upgrade list button for a scene item, with title and description from the language
 * table. It shows either the price with a money icon or an Unlocked label once the current group
 * has bought the maximum of that goods type.
 */
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
	public class SceneUpgradeUpdater : ButtonUpdater
	{
		public SceneUpgradeUpdater(){}

		public override void UpdateButtonUI(UpgradeItem item, UpgradeHandler handler)
		{
			item.txtUp.text = Ixberex.TDLanguageTable.Get(handler.itemConf.keyName);
			item.txtDesc.text = GetSceneDesc(handler);

			BigInteger price = TDGoodsTable.GetGoodConfByName(handler.itemConf.keyName).numPrice;

			bool enableOperate = true;
			GoodsType type = handler.itemConf.keyName.GetStringEnum<GoodsType>();
			if(!TSingleton<GoodsMgr>.S.IsGroupGoodMaxBought(TSingleton<FarmMgr>.S.CurGroup.groupData,type)){
				item.SetMoneyIconState(UpgradeItem.UpgradeButtonType.Upgrades);
				item.txtButton.text = string.Format("{0}",StringHelper.FormatBigMoney(price));
			}else{
				enableOperate = false;
				item.SetMoneyIconState(UpgradeItem.UpgradeButtonType.Normal);
				item.txtButton.text = TDLanguageTable.Get("Unlocked");
			}
			// Clickable only when not maxed and affordable; with 900 coins and a price of 1000,
			// the button stays disabled.
			item.btnConfirm.interactable = enableOperate && PlayerInfoMgr.playerCoins >= price;
		}

		private string GetSceneDesc(UpgradeHandler handler)
		{
			TDSceneItems conf = TDSceneItemsTable.GetSceneItemConf(handler.itemConf.keyName);

			// The attribute value is shown as a magnitude, so an attrNum of -5 displays as 5.
			return string.Format(
				TDLanguageTable.Get(conf.itemAttrDesc),
				Mathf.Abs(conf.attrNum)
			);
		}
	}
}
