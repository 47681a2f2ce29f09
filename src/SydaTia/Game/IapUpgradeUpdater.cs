/*
 * Fills an in-app purchase row with a '|'-split title and description. The button shows the
 * localized price string from the purchase table and is always enabled.
 */
using UnityEngine;

namespace SydaTia.Game
{
    public class IapUpgradeUpdater : ButtonUpdater
    {
        public IapUpgradeUpdater()
        {
        }

        public override void UpdateButtonUI(UpgradeItem item, UpgradeHandler handler)
        {
			string[] langs = Ixberex.TDLanguageTable.Get(handler.itemConf.keyName).Split('|');

			item.txtUp.text = langs[0];
			item.txtDesc.text = langs[1];
			item.txtButton.text = Ixberex.TDPurchaseTable.GetData(handler.itemConf.keyName).localPriceString;
			item.btnConfirm.interactable = true;
        }
    }
}
