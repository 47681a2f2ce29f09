/*
 * Sets up a cow selection row in the upgrade panel. It first resets the row and fills its three
 * star ratings from the cow table. Only the row matching the panel's previewed id gets Enter,
 * Unlock or Locked. A locked row shows the previous group's scene build progress. Every other row
 * offers Preview. Finally the row's mask is shown or hidden depending on whether the cow can be
 * unlocked now.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using Ixberex;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class CowUpgradeUpdater : ButtonUpdater
    {
        public CowUpgradeUpdater()
        {
        }

        public override void UpdateButtonUI(UpgradeItem item, UpgradeHandler handler)
        {
			// The panel may not be open. If the lookup gives null, the row falls through to the
			// Preview branch.
			var panel = TMonoSingleton<UIMgr>.S.FindPanel(UIID.UpgradePanel) as UpgradePanel;

            // InitStar runs first, so the locked branch below can still hide the stars and show
            // the scene button afterwards.
            InitStar(item);

			if (panel != null && item.ItemId == panel.nPreviewingId)
			{
				// A cow is reachable when it is the first one (id 0) or when the previous group
				// exists and all of its scene items are built.
				if (item.ItemId == 0 || (item.ItemId > 0 && TSingleton<FarmMgr>.S.GetGroup(item.ItemId - 1) != null && TSingleton<FarmMgr>.S.GetGroup(item.ItemId - 1).IsSceneItemsAllBuit()))
				{
					// An existing group for this id means the cow is already owned and can be
					// entered. Otherwise it can be unlocked now.
					if (TSingleton<FarmMgr>.S.GetGroup(item.ItemId) != null)
					{
						item.txtButton.text = TDLanguageTable.Get("Enter");
						item.btnConfirm.interactable = true;
					}
					else
					{
						item.txtButton.text = TDLanguageTable.Get("Unlock");
						item.btnConfirm.interactable = true;
					}
				}
				else
				{
                    // The previous group is not finished, so the row shows that group's scene
                    // progress in place of the stars.
                    item.txtButton.text = TDLanguageTable.Get("Locked");
                    item.imgStarCon.SetActive(false);

                    Image[] images = item.btnOpenScene.transform.GetComponentsInChildren<Image>();
                    item.btnOpenScene.gameObject.SetActive(true);
                    Dictionary<int, TDSceneItems> itemsByGroup = TDSceneItemsTable.GetSceneItemsByGroup(item.ItemId - 1);
                    int index = 0;
                    // Each scene item uses three consecutive child images. Its icon goes into the
                    // first of them, so the index advances by 3 for each item.
                    foreach (var info in itemsByGroup.Values)
                    {
                        TDUpgradeItems tdItems = TDUpgradeItemsTable.GetIconName(info.itemName);
                        images[index].overrideSprite = panel.FindSprite(tdItems.icon, true);
                        index += 3;
                    }

                    List<int> built = DataClassHandler<GameData>.data.farmData.GetGroupData(item.ItemId - 1).builtScenes;
                    foreach (var info in built)
                    {
                        int count = info;
                        // This loop reduces the built value into the range 0 to 3 by steps of 4,
                        // so 6 becomes 2 and 3 stays 3.
                        while (count > 3)
                        {
                            count -= 4;
                        }
                        Color color = Color.white;
                        // For slot 2, images 8 and 7 are used: the first is set to opaque white
                        // and the second to transparent.
                        images[2 + count * 3].color = color;
                        color.a = 0;
                        images[1 + count * 3].color = color;
                    }

                    Text text = item.btnOpenScene.transform.GetComponentInChildren<Text>();
                    // Shows how many scenes are built out of four, for example "2/4".
                    text.text = string.Format("{0}/4", built.Count);
                    item.btnConfirm.interactable = false;
                }
            }
			else
			{
				item.txtButton.text = TDLanguageTable.Get("Preview");
				item.btnConfirm.interactable = true;
				// Previewing is disabled for ids above the number of entries in milkingGroupLvls.
				// With 3 entries, ids 0 to 3 stay enabled.
				if (item.ItemId > DataClassHandler<GameData>.data.farmData.milkingGroupLvls.Count && item.ItemId != 0)
				{
					item.btnConfirm.interactable = false;
				}
			}

            MaskUnlockCow(item);
        }

        private string GetCowName(int index)
        {
            // Builds the key as, for example, "Cow_2_Name".
            return TDLanguageTable.Get(string.Concat("Cow_", index, "_Name"));
        }

        private string GetCowDesc(int index)
        {
            Dictionary<int, TDGroupUpgrades> upgrades = TDGroupUpgradesTable.GetTypeUpgrades(index);
            // Takes the starting Capacity value of the group's upgrade table. It is cut to an int
            // for the description, so 12.9 shows as 12.
            float LVAtt = upgrades[(int)GroupUpgradeType.Capacity].initData;
            string format = TDLanguageTable.Get(string.Concat("Cow_", index, "_Desc"));
            return string.Format(format, (int)LVAtt);
        }

        private void MaskUnlockCow(UpgradeItem item)
        {
            // The mask is shown only when the previous group is fully built but this cow's group
            // doesn't exist yet.
            if (item.ItemId > 0 
                && TSingleton<FarmMgr>.S.GetGroup(item.ItemId - 1) != null 
                && TSingleton<FarmMgr>.S.GetGroup(item.ItemId - 1).IsSceneItemsAllBuit()
                && TSingleton<FarmMgr>.S.GetGroup(item.ItemId) == null)
            {
                item.imgMask.gameObject.SetActive(true);
            }
            else
            {
                item.imgMask.gameObject.SetActive(false);
            }
        }

        private void InitStar(UpgradeItem item)
        {
            item.txtUp.text = string.Empty;
            item.txtDesc.text = string.Empty;
            item.imgStarCon.SetActive(true);
            item.btnOpenScene.gameObject.SetActive(false);
            TDCows cowConf = TDCowsTable.GetData(item.ItemId);
            // cowStar holds three '|'-separated fractions. Each one is parsed with the invariant
            // culture, so "0.5" fills half a star whatever the device locale.
            string[] star = cowConf.cowStar.Split('|');
            item.imgStar1.fillAmount = float.Parse(star[0], CultureInfo.InvariantCulture);
            item.imgStar2.fillAmount = float.Parse(star[1], CultureInfo.InvariantCulture);
            item.imgStar3.fillAmount = float.Parse(star[2], CultureInfo.InvariantCulture);
        }
    }
}
