/*
 * Fills an equipment upgrade row for the current group. It reads the upgrade type from the config
 * key and gets the level, price and level limit from player and farm data. It writes a description
 * with the next level's rate and the level-up ratio. The button shows Max, Locked or the price,
 * and is enabled only when the upgrade is affordable, not maxed and allowed by CheckEpLevel.
 */
using UnityEngine;
using System.Collections.Generic;
using SydaTia.Game;
using Ixberex;

namespace SydaTia.Game
{
    public class EquipUpgradeUpdater : ButtonUpdater
    {
        /// <summary>
        /// Overwritten on every UpdateButtonUI call. The instance is shared by all rows, so the
        /// value describes only the most recent row.
        /// </summary>
        private GroupUpgradeType _eUpgradeType;

        public EquipUpgradeUpdater()
        {
        }

        public override void UpdateButtonUI(UpgradeItem item, UpgradeHandler handler)
        {
            string keyName = handler.itemConf.keyName;
            int groupIndex = TSingleton<FarmMgr>.S.CurGroupIndex;
            string[] langs = TDLanguageTable.Get(keyName).Split('|');

            item.SetDescSize(true);
            item.txtUp.text = langs[0];

            _eUpgradeType = UnityExtensions.GetStringEnum<GroupUpgradeType>(keyName);

            int lvl = PlayerInfoMgr.GetGroupUpgradeLvl(groupIndex, _eUpgradeType);
            List<TDGroupUpgrades> allConfs = TDGroupUpgradesTable.GetUpgrades(groupIndex);
            BigInteger price = DataClassHandler<GameData>.data.farmData.GetGroupData(groupIndex).GetUpdatePrice(_eUpgradeType);
            // A limit of 0 or less counts as unlimited, so such an upgrade is never maxed.
            bool maxed = lvl >= allConfs[(int)_eUpgradeType].lvlLimit && allConfs[(int)_eUpgradeType].lvlLimit > 0;

            float multipler = TDConstTable.QueryFloat(ConstType.LEVELUP_RADIO_RATE, 0.1f);
            // The first value is 1 + (level + 1) × LEVELUP_RATE, where the rate defaults to 2, so
            // level 3 shows 9. The second value is LEVELUP_RADIO_RATE, default 0.1, shown as a
            // whole percent such as 10%.
            string desc = string.Format(langs[1], 
                            1 + (lvl + 1) * TDConstTable.QueryInt(ConstType.LEVELUP_RATE, 2), 
                            string.Format("{0:P0}", multipler));
            item.txtDesc.text = desc;
            item.SetMoneyIconState(UpgradeItem.UpgradeButtonType.Normal);

            if (maxed)
            {
                item.txtButton.text = TDLanguageTable.Get("Max");
                // When maxed, the text is cut to start at its first newline, dropping the first
                // line but keeping the newline itself.
                item.txtDesc.text = desc.Substring(desc.IndexOf("\n"));
            }
            else if (!DataClassHandler<GameData>.data.farmData.CheckEpLevel(_eUpgradeType, groupIndex))
            {
                item.txtButton.text = TDLanguageTable.Get("Locked");
            }
            else
            {
                item.txtButton.text = string.Format("{0}", StringHelper.FormatBigMoney(price));
                item.SetMoneyIconState(UpgradeItem.UpgradeButtonType.Upgrades);
            }

            item.btnConfirm.interactable = !maxed && PlayerInfoMgr.playerCoins >= price && DataClassHandler<GameData>.data.farmData.CheckEpLevel(_eUpgradeType, groupIndex);

            // No level label is shown at level 0.
            item.LvlText = lvl > 0 ? string.Format("Lvl.{0}", lvl) : string.Empty;
        }
    }
}
