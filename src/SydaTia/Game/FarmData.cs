/*
 * Farm save data: counts of three item kinds, a burst level, upgrade data per milking group, and
 * bought goods, with every change flagged through the inherited SetDataDirty. The public lists
 * hold the entries. GetMap and GetGoods build dictionaries over them on first call, keyed by group
 * id and good id, and pass the inherited recorder to each entry. Lookups, upgrades and purchases
 * go through those dictionaries, and every new entry is added to both dictionary and list so the
 * two stay in step.
 */
using System.Collections.Generic;
using Ixberex;
using Thinksquirrel.Utilities;

namespace SydaTia.Game
{
    public class FarmData : DataDirtyHandler
	{
		public EInt burstLvl;
		public EInt burstNum;
		public EInt drierNum;
		public EInt recoverNum;
		public List<MilkingGroupData> milkingGroupLvls;
		public List<GoodData> boughtGoods;

		private Dictionary<int, MilkingGroupData> _dictDatas;
		private Dictionary<int, GoodData> _dictGoodDatas;

		public Dictionary<int, MilkingGroupData> GetMap()
		{
			if (_dictDatas == null) {
				_dictDatas = new Dictionary<int, MilkingGroupData> ();
				// A null list becomes an empty one, so InitGroupData can append to it later.
				if (milkingGroupLvls == null) {
					milkingGroupLvls = new List<MilkingGroupData> ();
				} else {
					int groupLvlLen = milkingGroupLvls.Count;
					// Walks the list backwards. A duplicate groupId makes Add throw after
					// _dictDatas is already set, so later calls return the partial map.
					for (int i = groupLvlLen - 1; i >= 0; --i) {
						milkingGroupLvls[i].SetDirtyRecorder(m_Recorder);
						_dictDatas.Add (milkingGroupLvls [i].groupId, milkingGroupLvls [i]);
					}
				}
			}
			return _dictDatas;
		}

		public Dictionary<int, GoodData> GetGoods()
		{
			if (_dictGoodDatas == null) {
				_dictGoodDatas = new Dictionary<int, GoodData> ();
				if (boughtGoods == null) {
					boughtGoods = new List<GoodData> ();
				} else {
					int goodsLen = boughtGoods.Count;
					for (int i = goodsLen - 1; i >= 0; --i) {
						boughtGoods [i].SetDirtyRecorder (m_Recorder);
						_dictGoodDatas.Add ((int)boughtGoods [i].goodId, boughtGoods [i]);
					}
				}
			}
            return _dictGoodDatas;
		}

		/// <summary>
		/// Returns null for an unknown group. The callers below turn that into level 0 or false.
		/// </summary>
		public MilkingGroupData GetGroupData (int groupId)
		{
			MilkingGroupData data = null;
			GetMap ().TryGetValue (groupId, out data);
			return data;
		}

		public GoodData GetGoodData (int id)
		{
			GoodData goodData = null;
			GetGoods ().TryGetValue (id, out goodData);
			return goodData;
		}

		public int GetGroupUpgradeLvl (GroupUpgradeType type, int groupId)
		{
			MilkingGroupData groupData = GetGroupData (groupId);
			if (groupData == null) {
				return 0;
			}
			return groupData.GetUpgradeLvl (type);
		}

		public bool CheckEpLevel (GroupUpgradeType type, int groupId)
		{
			MilkingGroupData groupData = GetGroupData (groupId);
			if (groupData == null) {
				return false;
			}
			return groupData.CheckEpLevel (type);
		}

		public bool CheckEpLevelAll ()
		{
			// Checks only the group at FarmMgr's current index.
			MilkingGroupData groupData = GetGroupData (TSingleton<FarmMgr>.S.CurGroupIndex);
			if (groupData == null) {
				return false;
			}
			return groupData.CheckEpLevelAll ();
		}

		public void AddGroupUpgradeLvl (GroupUpgradeType type, int groupId, int lvl = 1)
        {
            MilkingGroupData groupData = GetGroupData (groupId);
            if (groupData == null) {
                // Creates the entry on its first upgrade, so an unknown groupId still gets
                // upgraded.
                groupData = InitGroupData (groupId);
            }
            groupData.AddUpgradeLvl (type, lvl);
        }

        public MilkingGroupData InitGroupData (int groupId)
        {
            MilkingGroupData groupData = new MilkingGroupData (groupId);
            groupData.SetDirtyRecorder (m_Recorder);
            // GetMap runs before the list is used, which guarantees milkingGroupLvls is non-null.
            GetMap ().Add (groupId, groupData);
            milkingGroupLvls.Add (groupData);
            SetDataDirty ();
            return groupData;
        }

		public void AddDrierNum (int num)
		{
			// Counts are clamped at zero: with 2 driers, AddDrierNum(-5) gives -3, then 0.
			drierNum += num;
			if (drierNum < 0) {
				drierNum = 0;
			}
			SetDataDirty ();
		}

		public void AddRecoverNum (int num)
		{
			recoverNum += num;
			if (recoverNum < 0) {
				recoverNum = 0;
			}
			SetDataDirty ();
		}

		public void AddBurstNum (int num)
		{
			burstNum += num;
			if (burstNum < 0) {
				burstNum = 0;
			}
			SetDataDirty ();
		}

		public void AddBurstLvl ()
		{
			// No upper limit is applied to the burst level here.
			burstLvl += 1;
			SetDataDirty ();
		}

		public void BuyGood (int id, int num = 1)
		{
			// An existing good gains num more purchases. A missing one gets a new GoodData built
			// from id and num.
			if (GetGoods ().ContainsKey (id)) {
				GoodData data = GetGoods () [id];
				data.boughtCount += num;
			} else {
				GoodData data = new GoodData (id, num);
				data.SetDirtyRecorder (m_Recorder);
				// Keyed by goodId, so the ContainsKey check above finds this entry only when
				// goodId equals id.
				GetGoods ().Add ((int)data.goodId, data);
				boughtGoods.Add (data);
			}
			SetDataDirty ();
		}
    }
}
