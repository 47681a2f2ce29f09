/*
 * Keeps the vehicle's bucket count, milk total and bucket capacity in step with the group's save
 * data, and moves the vehicle through the sale trip. Initialize restores the counts from save data
 * and computes capacity from upgrade levels plus scene item bonuses, recomputing it on matching
 * GroupUpgrade events. AddBucketToVehicle reports when the vehicle is full, and the Milking
 * state's GoTrading chains GoTrade, GoBack and the two reset methods. All visuals go through the
 * VehicleModel created in LoadEntityRes.
 */
using System.Collections.Generic;
using Ixberex;
using UnityEngine;
using DG.Tweening;
using System;

namespace SydaTia.Game
{
    public class VehicleBase : GroupEntity
    {
        /// <summary>
        /// Upgrade configs for this group, keyed by integer GroupUpgradeType.
        /// </summary>
        private Dictionary<int, TDGroupUpgrades> m_UpgradeConfs;
        protected TDVehicles m_Conf;
        public VehicleStateEnum m_State;
        /// <summary>
        /// Capacity counts buckets, not milk.
        /// </summary>
        protected int m_Capacity;
        protected double m_TotalMilk;
        protected int m_CurBucketCount;

        public VehicleStateEnum vehicleState { get { return m_State; } set { m_State = value; } }

        public override void Initialize(int groupId, ResLoader loader, MilkingGroupData data)
        {
            base.Initialize(groupId, loader, data);
            m_UpgradeConfs = TDGroupUpgradesTable.GetTypeUpgrades(m_ID);
            m_Conf = TDVehiclesTable.GetData(0);
            // Called with no event arguments, so param is empty and the capacity is computed.
            SetCapacity(0);
            m_TotalMilk = data.curSellingMilk;
            m_CurBucketCount = (int)data.curVehicleNum;
            TSingleton<EventSystem>.S.Register(EventID.GroupUpgrade, SetCapacity);
        }
        private void SetCapacity(int key, params object[] param)
        {
            bool updateCapacity = true;
            // From the GroupUpgrade event, param[0] is the group ID and param[1] the upgrade type,
            // and only this group's VehicleVolume upgrade triggers a recompute. A call with fewer
            // than two arguments always recomputes.
            if (param != null && param.Length > 1)
            {

                var curGroupID = (int)param[0];
                var curGroupUpgradeType = (GroupUpgradeType)param[1];
                if (curGroupID != m_ID || curGroupUpgradeType != GroupUpgradeType.VehicleVolume) updateCapacity = false;
            }
            if (updateCapacity)
            {
                // Example: level 2, upData 1.5 and initData 3 give (int)(2*1.5+3) = 6, and a scene
                // bonus of 1 makes 7 buckets.
                m_Capacity = (int)((int)m_Data.vehicleCapacityLvl * m_UpgradeConfs[(int)GroupUpgradeType.VehicleVolume].upData + m_UpgradeConfs[(int)GroupUpgradeType.VehicleVolume].initData)+ (int)TSingleton<FarmMgr>.S.GetGroup(m_ID).GetSceneAttrByType(GroupUpgradeType.VehicleVolume);
            }
        }

        public override void LoadEntityRes()
        {
            m_EntityModel = new VehicleModel(this);
            base.transform.position = m_Conf.PosVec;
            m_IsLoaded = true;
        }
        /// <summary>
        /// Shows the restored bucket count without animation, using the model built in
        /// LoadEntityRes.
        /// </summary>
        public override void StartLogic()
        {
            (m_EntityModel as VehicleModel).SetVolumeCount(m_CurBucketCount, true);
        }
        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);
        }

        public int bucketCapacity { get { return m_Capacity; } set { m_Capacity = value; } }
        public double totalMilk { get { return m_TotalMilk; } }
        public int bucketCount { get { return m_CurBucketCount; } set { m_CurBucketCount = value; } }

        public bool IsVehicleFull { get { return m_CurBucketCount >= m_Capacity; } }
        /// <summary>
        /// count adds buckets still being poured; for example, 4 loaded plus 1 pending with
        /// capacity 5 counts as full.
        /// </summary>
        public bool IsVehicleWaitingFull(int count) { return m_CurBucketCount + count >= m_Capacity; }

        public bool AddBucketToVehicle(double capacity)
        {
            // Each call adds one bucket and its milk and writes both to save data so that a reload
            // restores them.
            m_TotalMilk += capacity;
            m_CurBucketCount += 1;
            m_Data.SetBucketInVehicleNum(m_CurBucketCount);
            m_Data.SetMilkInVehicleSelling(m_TotalMilk);
            (m_EntityModel as VehicleModel).SetVolumeCount(m_CurBucketCount);
            return m_CurBucketCount >= m_Capacity;
        }

        /// <summary>
        /// 开始清空车车里的奶
        /// </summary>
        public long ResetVehicle()
        {
            // Returns the milk total truncated to a whole number and clears the icons at once; the
            // counts are kept until ResetVehicleMoney.
            long totalcoin = (long)m_TotalMilk;
            (m_EntityModel as VehicleModel).SetVolumeCount(0, true);
            return totalcoin;
        }
        /// <summary>
        /// 回来后 要重置车车奶量 以及状态等
        /// </summary>
        public void ResetVehicleMoney()
        {
            // Returning to Waiting lets the Milking state pour and depart again; the counts and
            // save data are zeroed.
            m_State = VehicleStateEnum.Waiting;
            m_CurBucketCount = 0;
            m_TotalMilk = 0;
            m_Data.SetBucketInVehicleNum(m_CurBucketCount);
            m_Data.SetMilkInVehicleSelling(m_TotalMilk);
        }

        public void GoTrade(Action callback)
        {
            (m_EntityModel as VehicleModel).Move(true);
            // The first leg is a 3-second eased move to local x -10 with the wheels spinning.
            transform.DOLocalMoveX(-10, 3).SetEase(Ease.InOutSine).OnComplete(() =>
            {
                // speedValue is the duration in seconds of the slow last leg to -11. For example,
                // level 2, upData 1, initData 5 and no scene bonus give 7 seconds.
                float speedValue = (int)m_Data.vehicleSpeedLvl * m_UpgradeConfs[(int)GroupUpgradeType.VehicleTime].upData + m_UpgradeConfs[(int)GroupUpgradeType.VehicleTime].initData + TSingleton<FarmMgr>.S.GetGroup(m_ID).GetSceneAttrByType(GroupUpgradeType.VehicleTime);
                TSingleton<EventSystem>.S.Send<EventID>(EventID.ShowCarLeaveImg, m_ID, speedValue);
                transform.DOLocalMoveX(-11, speedValue).OnComplete(() =>
                {
                    // Jumps to x 10 so that GoBack drives in from the other side.
                    transform.localPosition = new Vector3(10, transform.localPosition.y, transform.localPosition.z);
                    callback.Invoke();
                });
            });
        }

        public void GoBack(Action callback)
        {
            // A 3-second eased return to the configured x, after which the wheels stop before the
            // callback runs.
            transform.DOLocalMoveX(m_Conf.PosVec.x, 3).SetEase(Ease.InOutSine).OnComplete(() =>
            {
                (m_EntityModel as VehicleModel).StopMove();
                callback.Invoke();
            });
        }
    }
}
