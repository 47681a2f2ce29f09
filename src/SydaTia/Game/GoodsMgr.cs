/*
 * Answers purchase questions about a milking group's goods, looking the goods up by their enum
 * value and comparing bought counts with the configured limit.
 */
using UnityEngine;
using Ixberex;

namespace SydaTia.Game
{
    public class GoodsMgr : TSingleton<GoodsMgr>
    {
        public bool IsGroupGoodBought(MilkingGroupData data, GoodsType type)
        {
            return data.GetGoodData((int)type) != null;
        }

        public bool IsGroupGoodMaxBought(MilkingGroupData data, GoodsType type)
        {
            GoodData goodData = data.GetGoodData((int)type);
            if (goodData != null)
            {
                // The config row is found by the enum's name, so each GoodsType name must match a
                // goods table entry. A good with no purchase record is never reported as maxed.
                return goodData.boughtCount >= TDGoodsTable.GetGoodConfByName(type.ToString()).goodCount;
            }
            return false;
        }
    }
}
