/*
 * Tracks one milking group's bucket: the milk it holds, its capacity and the price of a full
 * bucket. It also drives a BucketModel that draws the fill level. Capacity and price are
 * recomputed in Initialize and on each GroupUpgrade event that matches this group. Milk comes in
 * through AddBucketMilk and is saved with MilkingGroupData.SetMilkInBucketNum. It goes out through
 * ClearBucket, or it is moved into a separate cache that ClearCache drains. Fill updates are
 * skipped until LoadEntityRes has created the model.
 */
using UnityEngine;
using Ixberex;
using System.Collections.Generic;

namespace SydaTia.Game
{
	public class BucketBase : GroupEntity
	{
		private Dictionary<int, TDGroupUpgrades> m_UpgradeConfs;
		public BucketStateEnum m_State;
		protected double m_Capacity;
		public double m_Current;
		/// <summary>
		/// Milk taken out of the bucket but not yet collected. It grows with each
		/// MoveBucketMilkToCache and is emptied by ClearCache.
		/// </summary>
		private double m_CachedMilk;
		private Vector3 m_InitPos = new Vector3(0.75f, -0.97f, 0);

		public BucketStateEnum bucketState
		{
			get
			{
				return m_State;
			}
			set
			{
				m_State = value;
			}
		}
		public double unitPrice { get; set; }

		public override void Initialize(int groupId, ResLoader loader, MilkingGroupData data)
		{
			base.Initialize(groupId, loader, data);
			m_UpgradeConfs = TDGroupUpgradesTable.GetTypeUpgrades(m_ID);
			// Capacity must be set before unit price, because SetUnitPrice multiplies by
			// m_Capacity. Calling with key 0 and no params makes both methods update without any
			// filter.
			SetCapacity(0);
			SetUnitPrice(0);
			m_Current = data.curBucketNum;
			TSingleton<EventSystem>.S.Register(EventID.GroupUpgrade, SetCapacity);
			TSingleton<EventSystem>.S.Register(EventID.GroupUpgrade, SetUnitPrice);
		}

		private void SetUnitPrice(int key, params object[] param)
		{
			bool updateCapacity = true;
			if (param != null && param.Length > 1)
			{
				int groupid = (int)param[0];
				GroupUpgradeType type = (GroupUpgradeType)param[1];
				// A BucketVolume upgrade also changes the price, because the price is the per-unit
				// rate times capacity. For example, rate 2 and capacity 50 give 100.
				if (groupid != m_ID || (type != GroupUpgradeType.UnitPrice && type != GroupUpgradeType.BucketVolume))
				{
					updateCapacity = false;
				}
			}
			if (updateCapacity)
			{
				unitPrice = DataClassHandler<GameData>.data.farmData.GetGroupData(m_ID).GetUpdateData(GroupUpgradeType.UnitPrice);
				unitPrice *= m_Capacity;
			}
		}

		private void SetCapacity(int key, params object[] param)
		{
			bool updateCapacity = true;
			if (param != null && param.Length > 1)
			{
				int groupid = (int)param[0];
				GroupUpgradeType type = (GroupUpgradeType)param[1];
				if (groupid != m_ID || type != GroupUpgradeType.BucketVolume)
				{
					updateCapacity = false;
				}
			}
			if (updateCapacity)
			{
				// Capacity is the upgraded value plus the scene attribute truncated to int. For
				// example, 40 plus 5.9 gives 45.
				m_Capacity = DataClassHandler<GameData>.data.farmData.GetGroupData(m_ID).GetUpdateData(GroupUpgradeType.BucketVolume)
				+ (int)TSingleton<FarmMgr>.S.GetGroup(m_ID).GetSceneAttrByType(GroupUpgradeType.BucketVolume);
			}
		}

		public override void LoadEntityRes()
		{
			transform.position = m_InitPos;
			m_EntityModel = new BucketModel(this);
			((BucketModel)m_EntityModel).GenNewBucket();
			m_IsLoaded = true;
		}

		public override void Tick(float deltaTime)
		{
			base.Tick(deltaTime);
			SetModelMilkPerc();
		}

		public double Capacity
		{
			get { return m_Capacity; }
		}

		public double ClearBucket()
		{
			double milk = m_Current;
			m_Current = 0;
			m_Data.SetMilkInBucketNum(m_Current);
			return milk;
		}

		public bool isBucketFull
		{
			get
			{
				return m_Current >= m_Capacity;
			}
		}

		public double ClearCache()
		{
			double milk = m_CachedMilk;
			m_CachedMilk = 0;
			return milk;
		}

		public void MoveBucketMilkToCache()
		{
			m_CachedMilk += ClearBucket();
		}

		public bool AddBucketMilk(double data)
		{
			bool isFull = false;
			m_Current += data;
			// Overflow is thrown away. With capacity 10, holding 8 and adding 5 leaves 10 and
			// returns true.
			if (m_Current >= m_Capacity)
			{
				m_Current = m_Capacity;
				isFull = true;
			}
			SetModelMilkPerc();
			m_Data.SetMilkInBucketNum(m_Current);
			return isFull;
		}

		public void PourFullBucket(System.Action callback)
		{
			// PourFoward takes the oldest bucket off the list before GenNewBucket adds a fresh
			// empty one, so the fill level is then drawn on the new bucket.
			BucketModel model = m_EntityModel as BucketModel;
			model.PourFoward(callback);
			model.GenNewBucket();
		}

		private void SetModelMilkPerc()
		{
			if (m_EntityModel != null)
			{
				((BucketModel)m_EntityModel).SetMilkPerc((float)(m_Current / m_Capacity));
			}
		}
	}
}
