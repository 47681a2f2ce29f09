/*
 * Saved state of one milking group: milk in the cow, bucket and vehicle, upgrade levels, scene
 * items and bought goods. Each mutator calls SetDataDirty so the change is recorded. Upgrade
 * levels are combined with TDGroupUpgradesTable rows, indexed by GroupUpgradeType, to compute an
 * upgrade's price and current value. Each Ep level is gated by the level of a paired upgrade.
 */
using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
	public class MilkingGroupData : DataDirtyHandler
	{
		public int groupId;

		/// <summary>
		/// Holds a CowStateEnum stored as an int by SetCowLastState.
		/// </summary>
		public int cowLastState;

		public double curMilkNum;
		public double curBucketNum;

		public double curSellingMilk;
		public EInt curVehicleNum;

		//集合升级
		public EInt cowTickMilkLvl;
		public EInt cowClickMilkLvl;
		public EInt cowCapacityLvl;
		public EInt cowRegenMilkLvl;
		public EInt cowUnitPrice;
		public EInt bucketCapacityLvl;
		public EInt vehicleSpeedLvl;
		public EInt vehicleCapacityLvl;

		public EInt ep_head;
		public EInt ep_body;
		public EInt ep_tail;
		public EInt ep_foot;

		public bool hasBugs;
		public bool hasShit;

		//当前奶牛包含的场景物品
		public List<int> builtScenes;
		//当前奶牛购买的物品
		public List<GoodData> boughtGoods;

		/// <summary>
		/// Lookup by good id over boughtGoods, built on the first GetGoods call. The list is what
		/// gets saved; the dictionary only indexes it.
		/// </summary>
		private Dictionary<int, GoodData> _dictGoodDatas;

		public MilkingGroupData() { }

		/// <summary>
		/// Milk in the cow starts at the Capacity row's initData. boughtGoods stays null until
		/// GetGoods creates it.
		/// </summary>
		public MilkingGroupData(int id)
		{
			groupId = id;
			cowLastState = 0;
			curMilkNum = TDGroupUpgradesTable.GetTypeUpgrades(id)[(int)GroupUpgradeType.Capacity].initData;
			curBucketNum = 0;
			curSellingMilk = 0;
			curVehicleNum = 0;
			cowTickMilkLvl = 0;
			cowClickMilkLvl = 0;
			cowCapacityLvl = 0;
			cowRegenMilkLvl = 0;
			bucketCapacityLvl = 0;
			vehicleSpeedLvl = 0;
			vehicleCapacityLvl = 0;
			cowUnitPrice = 0;
			ep_head = 0;
			ep_body = 0;
			ep_tail = 0;
			ep_foot = 0;
			hasBugs = hasShit = false;
			builtScenes = new List<int>();
			SetDataDirty();
		}

		//增加当前奶牛获得的场景物品
		public void AddSceneItemUnlock(int index)
		{
			if (builtScenes == null)
			{
				builtScenes = new List<int>();
			}
			// Duplicate indices are appended again.
			builtScenes.Add(index);
			SetDataDirty();
		}

		public Dictionary<int,GoodData> GetGoods()
		{
			if (_dictGoodDatas == null)
			{
				_dictGoodDatas = new Dictionary<int, GoodData>();

				if (boughtGoods == null)
				{
					boughtGoods = new List<GoodData>();
				}
				else
				{
					for( int i = boughtGoods.Count - 1; i >= 0; i-- )
					{
						// Existing goods get this group's recorder so their changes are recorded.
						// A repeated goodId would make Dictionary.Add throw.
						boughtGoods[ i ].SetDirtyRecorder( m_Recorder );
						_dictGoodDatas.Add( boughtGoods[ i ].goodId, boughtGoods[ i ] );
					}
				}
			}
			return _dictGoodDatas;
		}

		public GoodData GetGoodData( int id )
		{
			GoodData data = null;
			GetGoods().TryGetValue( id, out data );
			return data;
		}

		//购买场景物品
		public void BuyGood(int id,int num = 1)
		{
			// GetGoods runs first, which ensures boughtGoods exists before a new good is appended.
			// An existing good just gains num, so 2 bought plus 1 gives 3.
			if (GetGoods().ContainsKey(id))
			{
				GoodData goodData = GetGoods()[id];
				goodData.boughtCount = goodData.boughtCount + num;
			}
			else
			{
				GoodData goodData = new GoodData(id, num);
				goodData.SetDirtyRecorder( m_Recorder );
				GetGoods().Add(goodData.goodId, goodData);
				boughtGoods.Add(goodData);
			}
			SetDataDirty();
		}

		//获取奶牛升级等级
		public int GetUpgradeLvl(GroupUpgradeType type)
		{
			// Types that are not listed read as level 0.
			switch(type)
			{
				case GroupUpgradeType.Capacity:
					return cowCapacityLvl;
				case GroupUpgradeType.TickMilk:
					return cowTickMilkLvl;
				case GroupUpgradeType.ClickMilk:
					return cowClickMilkLvl;
				case GroupUpgradeType.RegenMilk:
					return cowRegenMilkLvl;
				case GroupUpgradeType.BucketVolume:
					return bucketCapacityLvl;
				case GroupUpgradeType.VehicleVolume:
					return vehicleCapacityLvl;
				case GroupUpgradeType.VehicleTime:
					return vehicleSpeedLvl;
				case GroupUpgradeType.Ep_Head:
					return ep_head;
				case GroupUpgradeType.Ep_Body:
					return ep_body;
				case GroupUpgradeType.Ep_Tail:
					return ep_tail;
				case GroupUpgradeType.Ep_Foot:
					return ep_foot;
				case GroupUpgradeType.UnitPrice:
					return cowUnitPrice;
				default:
					return 0;
			}
		}

		//升级奶牛
		public void AddUpgradeLvl(GroupUpgradeType type,int lvl = 1)
		{
			// The flag keeps an unknown type from marking the data dirty.
			bool changeDataFlag = false;
			switch (type)
			{
				case GroupUpgradeType.Capacity:
					Log.i("升级奶牛奶量");
					cowCapacityLvl += lvl;
					changeDataFlag = true;
					break;
				case GroupUpgradeType.TickMilk:
					Log.i("升级奶牛滴奶");
					cowTickMilkLvl += lvl;
					changeDataFlag = true;
					break;
				case GroupUpgradeType.ClickMilk:
					Log.i("升级奶牛点击");
					cowClickMilkLvl += lvl;
					changeDataFlag = true;
					break;
				case GroupUpgradeType.RegenMilk:
					Log.i("升级奶牛回奶");
					cowRegenMilkLvl += lvl;
					changeDataFlag = true;
					break;
				case GroupUpgradeType.BucketVolume:
					Log.i("升级桶容量");
					bucketCapacityLvl += lvl;
					changeDataFlag = true;
					break;
				case GroupUpgradeType.VehicleVolume:
					Log.i("升级车容量");
					vehicleCapacityLvl += lvl;
					changeDataFlag = true;
					break;
				case GroupUpgradeType.VehicleTime:
					Log.i("升级车速度");
					vehicleSpeedLvl += lvl;
					changeDataFlag = true;
					break;
				case GroupUpgradeType.Ep_Head:
					Log.i("升级头");
					ep_head += lvl;
					changeDataFlag = true;
					break;
				case GroupUpgradeType.Ep_Body:
					Log.i("升级胸");
					ep_body += lvl;
					changeDataFlag = true;
					break;
				case GroupUpgradeType.Ep_Tail:
					Log.i("升级尾巴套");
					ep_tail += lvl;
					changeDataFlag = true;
					break;
				case GroupUpgradeType.Ep_Foot:
					Log.i("升级脚");
					ep_foot += lvl;
					changeDataFlag = true;
					break;
				case GroupUpgradeType.UnitPrice:
					Log.i("升级奶单价");
					cowUnitPrice += lvl;
					changeDataFlag = true;
					break;
			}
			if (changeDataFlag) SetDataDirty();
		}

		//储存奶牛体内的奶
		public void SetCowMilkNum(double num)
		{
			curMilkNum = num;
			SetDataDirty();
		}

		//储存桶内的奶
		public void SetMilkInBucketNum(double num)
		{
			curBucketNum = num;
			SetDataDirty();
		}

		//设置车正在槽中卸载的奶量
		public void SetMilkInVehicleSelling(double num)
		{
			curSellingMilk = num;
			SetDataDirty();
		}

		//设置车上装载的桶数量
		public void SetBucketInVehicleNum(int num)
		{
			curVehicleNum = num;
			SetDataDirty();
		}

		//存储奶牛最后状态
		public void SetCowLastState(CowStateEnum state)
		{
			cowLastState = (int)state;
			SetDataDirty();
		}

		//检查集合升级装备后推升级
		public bool CheckEpLevel(GroupUpgradeType type)
		{
			// Ep level n+1 needs the paired upgrade level to be at least (n+1) times LEVELUP_RATE.
			// With rate 2 and ep_head 1, cowCapacityLvl must reach 4. Unlike CheckEpLevelAll, this
			// does not check the lvlLimit cap.
			int lvlRate = TDConstTable.QueryInt(ConstType.LEVELUP_RATE, 2);
			switch(type)
			{
				case GroupUpgradeType.Ep_Head:
					return (ep_head + 1) * lvlRate <= cowCapacityLvl;
				case GroupUpgradeType.Ep_Body:
					return (ep_body + 1) * lvlRate <= cowClickMilkLvl;
				case GroupUpgradeType.Ep_Tail:
					return (ep_tail + 1) * lvlRate <= bucketCapacityLvl;
				case GroupUpgradeType.Ep_Foot:
					return (ep_foot + 1) * lvlRate <= vehicleCapacityLvl;
				default:
					return false;
			}
		}

		//检查所有集合装备后是否推升级
		public bool CheckEpLevelAll()
		{
			int lvlRate = TDConstTable.QueryInt(ConstType.LEVELUP_RATE, 2);
			List<TDGroupUpgrades> upgrades = TDGroupUpgradesTable.GetUpgrades(groupId);
			int lvlLimitBody = upgrades[(int)GroupUpgradeType.Ep_Body].lvlLimit;
			int lvlLimitHead = upgrades[(int)GroupUpgradeType.Ep_Head].lvlLimit;
			int lvlLimitFoot = upgrades[(int)GroupUpgradeType.Ep_Foot].lvlLimit;
			int lvlLimitTail = upgrades[(int)GroupUpgradeType.Ep_Tail].lvlLimit;
			// Returns true if any one of the four Ep levels may rise, meaning its gate is met and
			// it is below that row's lvlLimit.
			return ((ep_head + 1) * lvlRate <= cowCapacityLvl && ep_head < lvlLimitHead)
				|| ((ep_body + 1) * lvlRate <= cowClickMilkLvl && ep_body < lvlLimitBody)
				|| ((ep_tail + 1) * lvlRate <= bucketCapacityLvl && ep_tail < lvlLimitTail)
				|| ((ep_foot + 1) * lvlRate <= vehicleCapacityLvl && ep_foot < lvlLimitFoot);
		}

		//获取升级费用
		public BigInteger GetUpdatePrice(GroupUpgradeType type)
		{
			int lvl = GetUpgradeLvl(type);
			var upgrades = TDGroupUpgradesTable.GetTypeUpgrades(groupId);

			// Cost grows with the current level through upPrice.GetPowNumber(lvl), scaled by
			// initPirce. initPirce is cast to long before the multiply, which drops any fraction.
			BigInteger result = (BigInteger)(upgrades[(int)type].upPrice.GetPowNumber(lvl) * (long)upgrades[(int)type].initPirce);
			return result;
		}

		//获取当前升级的数据
		public double GetUpdateData(GroupUpgradeType type, bool isNext = false)
		{
			int lvl = GetUpgradeLvl(type);
			var upgrades = TDGroupUpgradesTable.GetTypeUpgrades(groupId);
			int powFlag = upgrades[(int)type].pow;

			double d = 0;

			// isNext gives the value at the next level without changing the stored level.
			if (isNext)
				lvl += 1;

			// With pow 1, the value grows geometrically in bands. Up to lvLimit1 it grows by
			// upData-decrease1, up to lvLimit2 by upData-decrease2, up to lvLimit3 by
			// upData-decrease3, and after that by upData. powRate1 and powRate2 are the
			// multipliers reached at the end of the first two bands, so each band continues from
			// where the previous one stopped.
			if (powFlag == 1)
			{
				double powSpacing = 1;
				double powRate1 = (upgrades[(int)type].upData - upgrades[(int)type].decrease1).GetPowNumber(upgrades[(int)type].lvLimit1);
				double powRate2 = (upgrades[(int)type].upData - upgrades[(int)type].decrease2).GetPowNumber(upgrades[(int)type].lvLimit2 - upgrades[(int)type].lvLimit1) * powRate1;
				if (lvl <= upgrades[(int)type].lvLimit1)
				{
					powSpacing = (upgrades[(int)type].upData - upgrades[(int)type].decrease1).GetPowNumber(lvl);
				}
				else if (lvl <= upgrades[(int)type].lvLimit2)
				{
					powSpacing = (upgrades[(int)type].upData - upgrades[(int)type].decrease2).GetPowNumber(lvl - upgrades[(int)type].lvLimit1) * powRate1;
				}
				else if (lvl <= upgrades[(int)type].lvLimit3)
				{
					powSpacing = (upgrades[(int)type].upData - upgrades[(int)type].decrease3).GetPowNumber(lvl - upgrades[(int)type].lvLimit2) * powRate2;
				}
				else
				{
					// Past lvLimit3, the multiplier at the end of band three is rebuilt from
					// powRate2 and the band-three factor, then grown by upData.
					powSpacing = upgrades[(int)type].upData.GetPowNumber(lvl - upgrades[(int)type].lvLimit3) * (upgrades[(int)type].upData - upgrades[(int)type].decrease3).GetPowNumber(upgrades[(int)type].lvLimit3 - upgrades[(int)type].lvLimit2) * powRate2;
				}

				d = powSpacing * upgrades[(int)type].initData;
			}
			else
			{
				// Linear case: level 3 with upData 5 and initData 10 gives 25.
				d = lvl * upgrades[(int)type].upData + upgrades[(int)type].initData;
			}
			return d;
		}
	}
}
