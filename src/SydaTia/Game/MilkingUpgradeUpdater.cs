/*
 * Fills a milking upgrade row for the current group. It reads the upgrade type from the config key
 * and writes a description with the gain from the next level and the current total value. It can
 * also add the cow's level-up ratio as a percent. It then sets the level label and the price
 * button through two helpers, which depend on the upgrade type stored in this call.
 */
using UnityEngine;
using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
    public class MilkingUpgradeUpdater : ButtonUpdater
    {
        /// <summary>
        /// Set in UpdateButtonUI and read by RefreshUpgradeLvl and RefreshButton, so those two only
        /// give correct results after this field is assigned.
        /// </summary>
        private GroupUpgradeType _eUpgradeType;

		public MilkingUpgradeUpdater()
		{
		}

        public override void UpdateButtonUI(UpgradeItem item, UpgradeHandler handler)
        {
            Dictionary<int, TDGroupUpgrades> cows = TDGroupUpgradesTable.GetTypeUpgrades(TSingleton<FarmMgr>.S.CurGroupIndex);

            item.SetDescSize(true);
            item.SetMoneyIconState(UpgradeItem.UpgradeButtonType.Upgrades);
            _eUpgradeType = UnityExtensions.GetStringEnum<GroupUpgradeType>(handler.itemConf.keyName);

            int level = DataClassHandler<GameData>.data.farmData.GetGroupUpgradeLvl(_eUpgradeType, TSingleton<FarmMgr>.S.CurGroupIndex);
            int pow = cows[(int)_eUpgradeType].pow;
            double attributeData = DataClassHandler<GameData>.data.farmData.GetGroupData(TSingleton<FarmMgr>.S.CurGroupIndex).GetUpdateData(_eUpgradeType, false);
            // The current value is the upgrade's own value plus the bonus from the current group's
            // scene.
            attributeData += TSingleton<FarmMgr>.S.CurGroup.GetSceneAttrByType(_eUpgradeType);
            float LvBuffer = TSingleton<FarmMgr>.S.CurGroup.cow.LevelUpRatio;
            string[] description = TDLanguageTable.Get(handler.itemConf.keyName).Split('|');
            // The gain is the next-level value (true) minus the current one (false), to one
            // decimal place: 12.5 − 10 shows "2.5".
            string txt = string.Format(description[1],
                                            (DataClassHandler<GameData>.data.farmData.GetGroupData(TSingleton<FarmMgr>.S.CurGroupIndex).GetUpdateData(_eUpgradeType, true) - DataClassHandler<GameData>.data.farmData.GetGroupData(TSingleton<FarmMgr>.S.CurGroupIndex).GetUpdateData(_eUpgradeType, false)).ToString("f1"),
                                            attributeData.ToString("f1"));
            if (description.Length > 2)
            {
                // The optional third part shows the level-up ratio as a whole percent, cut rather
                // than rounded, so 0.157 becomes 15.
                txt += string.Format(description[2], (int)(LvBuffer * 100));
            }
            item.txtUp.text = description[0];
            item.txtDesc.text = txt;

            RefreshUpgradeLvl(item);
            RefreshButton(item);
        }

		private void RefreshUpgradeLvl(UpgradeItem item)
		{
			// The label shows the level the next purchase reaches: level 0 shows "Lvl.1".
			item.LvlText = string.Format("Lvl.{0}", PlayerInfoMgr.GetGroupUpgradeLvl(TSingleton<FarmMgr>.S.CurGroupIndex, _eUpgradeType) + 1);
		}

		private void RefreshButton(UpgradeItem item)
		{
            int groupIndex = TSingleton<FarmMgr>.S.CurGroupIndex;
			int lvl = PlayerInfoMgr.GetGroupUpgradeLvl(groupIndex, _eUpgradeType);
            Dictionary<int, TDGroupUpgrades> cows = TDGroupUpgradesTable.GetTypeUpgrades(groupIndex);
            BigInteger price = DataClassHandler<GameData>.data.farmData.GetGroupData(groupIndex).GetUpdatePrice(_eUpgradeType);
            // A limit of 0 or less means unlimited, matching the rule in the equipment updater.
            bool maxed = cows[(int)_eUpgradeType].lvlLimit > 0 && lvl >= cows[(int)_eUpgradeType].lvlLimit;

            if (maxed)
            {
                // The icon changes only when maxed. Otherwise it keeps the Upgrades state set
                // earlier in UpdateButtonUI.
                item.SetMoneyIconState(UpgradeItem.UpgradeButtonType.Normal);
            }

            item.txtButton.text = maxed ? TDLanguageTable.Get("Max") : string.Format("{0}", StringHelper.FormatBigMoney(price));
            item.btnConfirm.interactable = !maxed && PlayerInfoMgr.playerCoins >= price;
        }
    }
}
