/*
 * Defines the milking group's two states and how they coordinate the cow, bucket and vehicle, with
 * MilkingGroupFSM registering one state object per enum value. Milking keeps the parts cycling:
 * the cow fills the bucket, full buckets are poured into the vehicle unless that would overfill
 * it, and a full vehicle drives off to sell and comes back. Drying empties the cow bucket by
 * bucket without that capacity check, and returns to Milking once the cow is empty and every pour
 * has finished. Both states credit coins for each bucket through ShowMoneyEffect.
 */
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public enum MilkingGroupStateEnum : int
    {
        Milking = 1,
        Drying = 2,
    }
    public class MilkingGroupFSM : EntityFSM
    {
        public MilkingGroupFSM(EntityBase owner) : base(owner) { }
        public override void RegisterState()
        {
            m_FSMEntity.stateFactory.RegisterState<MilkingGroupStateEnum>(MilkingGroupStateEnum.Milking, new MilkingGroupState_Milking(MilkingGroupStateEnum.Milking));
            m_FSMEntity.stateFactory.RegisterState<MilkingGroupStateEnum>(MilkingGroupStateEnum.Drying, new MilkingGroupState_Drying(MilkingGroupStateEnum.Drying));
        }
    }
    /// <summary>
    /// 挤奶机状态机类
    /// </summary>
    public class MilkingGroupState : FSMState<EntityBase>
    {
        protected MilkingGroup m_Mgr;
        protected MilkingGroupStateEnum m_StateEnum;
        public MilkingGroupState(MilkingGroupStateEnum stateEnum)
        {
            m_StateEnum = stateEnum;
        }
        public MilkingGroupStateEnum CurrentStateEnum { get { return m_StateEnum; } }
        public override void Enter(EntityBase mgr)
        {
            // The owner is cached on the first Enter and reused afterwards; an owner of another
            // type leaves m_Mgr null.
            if (m_Mgr == null) m_Mgr = mgr as MilkingGroup;
        }
        public override void Exit(EntityBase mgr) { }
        public override void Execute(EntityBase mgr, float dt) { }
        protected void ShowMoneyEffect()
        {
            // The bucket's unit price is rounded to a whole-number string for the coin amount.
            // Coins arrive after the money animation only when this group is the one shown;
            // otherwise they are added at once.
            string moneyStr = m_Mgr.bucket.unitPrice.ToString("f0");
            if (m_Mgr.groupID == TSingleton<FarmMgr>.S.CurGroupIndex)
            {
                TSingleton<MoneyManager>.S.ShowBunchMoney(m_Mgr.vehicle.transform.position, () =>
                {
                    PlayerInfoMgr.AddCoins(new BigInteger(moneyStr));
                });
            }
            else
            {
                PlayerInfoMgr.AddCoins(new BigInteger(moneyStr));
            }
        }
    }

    public class MilkingGroupState_Milking : MilkingGroupState
    {
        /// <summary>
        /// Counts buckets being poured but not yet added to the vehicle; IsVehicleWaitingFull
        /// includes them so the vehicle is not overfilled.
        /// </summary>
        int m_CachingBucket;
        public MilkingGroupState_Milking(MilkingGroupStateEnum stateEnum) : base(stateEnum) { }
        public override void Enter(EntityBase mgr)
        {
            base.Enter(mgr);
            m_CachingBucket = 0;
            // Restores the cow's saved state, except that a saved Drying becomes Milking, because
            // drying ends by switching the group state.
            CowStateEnum lastCowState = (CowStateEnum)m_Mgr.groupData.cowLastState;
            if (lastCowState == CowStateEnum.Drying) lastCowState = CowStateEnum.Milking;
            m_Mgr.cow.ChangeEntityState<CowStateEnum>(lastCowState);
            m_Mgr.bucket.bucketState = BucketStateEnum.Milking;
            m_Mgr.vehicle.vehicleState = VehicleStateEnum.Waiting;
        }
        public override void Execute(EntityBase mgr, float dt)
        {
            base.Execute(mgr, dt);
            //空奶 自动进入休息状态
			if (m_Mgr.cow.IsCowEmpty && m_Mgr.cow.cowState != CowStateEnum.Resting) 
			{
				// An empty cow rests. While it rests, Resting(dt) returning true brings it back to
				// Milking, and each switch plays a smoke effect.
				Debug.Log("空奶了,休息");
                TMonoSingleton<EffectContol>.S.PlayEffect(m_Mgr.cow.transform.position + Vector3.up *2f, "SkipSmoke");
                m_Mgr.cow.ChangeEntityState<CowStateEnum>(CowStateEnum.Resting);
            }
            //装满奶回来恢复挤奶
            else if (m_Mgr.cow.cowState == CowStateEnum.Resting && m_Mgr.cow.Resting(dt))
            {
                m_Mgr.cow.ChangeEntityState<CowStateEnum>(CowStateEnum.Milking);
                TMonoSingleton<EffectContol>.S.PlayEffect(m_Mgr.cow.transform.position + Vector3.up *2f, "SkipSmoke");
                Debug.Log("奶回满了,再挤");
            }

            //满车 需马上出发销售
            if (m_Mgr.vehicle.IsVehicleFull && m_Mgr.vehicle.vehicleState == VehicleStateEnum.Waiting)
            {
                // Checked every frame, so a vehicle filled by a pour callback or restored full
                // from save data also departs.
                GoTrading();
            }

            switch (m_Mgr.cow.cowState)
            {
                case CowStateEnum.Milking:
                    {
                        //挤奶
                        if (m_Mgr.bucket.bucketState == BucketStateEnum.Milking)
                        {
                            if (m_Mgr.bucket.isBucketFull)
                            {
                                //判断桶倒入桶往车里装会不会比原来的满 如果会奶牛则进入等待状态
                                if (m_Mgr.vehicle.IsVehicleWaitingFull(m_CachingBucket) || m_Mgr.vehicle.vehicleState == VehicleStateEnum.Transiting)
                                {
                                    // Example: with capacity 5, 3 buckets in the vehicle and 2
                                    // still pouring gives 5, so the bucket and the cow wait until
                                    // GoTrading's return sets the bucket back to Milking.
                                    m_Mgr.bucket.bucketState = BucketStateEnum.Waiting;
                                    m_Mgr.cow.ChangeEntityState<CowStateEnum>(CowStateEnum.Waiting);
                                }
                                //不会满 则倒出桶里的挤出的奶
                                else
                                {
                                    // The milk moves to the bucket's cache first, and the pour
                                    // callback hands that cache to the vehicle.
                                    m_Mgr.bucket.MoveBucketMilkToCache();
                                    PourBucket();
                                }
                            }
                            else m_Mgr.bucket.AddBucketMilk(m_Mgr.cow.Milking(dt));
                        }
                        break;
                    }
                case CowStateEnum.Waiting:
                    {
                        //桶装满之后继续往桶里挤奶
                        if (m_Mgr.bucket.bucketState == BucketStateEnum.Milking)
                        {
                            // Milking resumes once the bucket has been released.
                            m_Mgr.cow.ChangeEntityState<CowStateEnum>(CowStateEnum.Milking);
                        }
                        break;
                    }
            }
        }
        void PourBucket()
        {
            // Counted before the pour starts so the next full bucket sees it in
            // IsVehicleWaitingFull. The callback takes it back, but not below 0, since Enter
            // resets the count to 0.
            m_CachingBucket += 1;
            ShowMoneyEffect();
            m_Mgr.bucket.PourFullBucket(() =>
            {
                if (m_CachingBucket > 0) m_CachingBucket -= 1;
                //出桶之后往车里装桶 如果车出发了等待下一次
                if (m_Mgr.vehicle.vehicleState != VehicleStateEnum.Transiting && m_Mgr.vehicle.AddBucketToVehicle(m_Mgr.bucket.ClearCache()))
                {
                    // While the vehicle is in transit, AddBucketToVehicle and ClearCache are both
                    // skipped. The vehicle departs when this bucket fills it.
                    GoTrading();
                }
            });
        }
        void GoTrading()
        {
            // Transiting is set first so that neither the per-frame full-vehicle check nor a pour
            // callback starts a second trip.
            m_Mgr.vehicle.vehicleState = VehicleStateEnum.Transiting;
            //刚满车往卖场跑 如果在跑则清零 之后奶桶正常装奶
            m_Mgr.vehicle.GoTrade(() =>
            {
                // This only clears the icons. The bucket count and milk total stay until
                // ResetVehicleMoney runs after GoBack, and the Waiting check keeps them from
                // starting another trip.
                m_Mgr.vehicle.ResetVehicle();
                m_Mgr.vehicle.GoBack(() =>
                {
                    m_Mgr.vehicle.ResetVehicleMoney();
                    // A bucket held in Waiting by a full vehicle is released here, and the waiting
                    // cow then resumes.
                    if (m_Mgr.bucket.bucketState == BucketStateEnum.Waiting)
                    {
                        m_Mgr.bucket.bucketState = BucketStateEnum.Milking;
                    }
                });
            });
        }
    }

    public class MilkingGroupState_Drying : MilkingGroupState
    {
        /// <summary>
        /// Counts pours started against pours whose callback has run. Execute leaves Drying only
        /// when the two match, so no bucket is lost mid-pour.
        /// </summary>
        int _nPouringCount;
        private int _nFinishCount;
        public MilkingGroupState_Drying(MilkingGroupStateEnum stateEnum) : base(stateEnum) { }
        public override void Enter(EntityBase mgr)
        {
            base.Enter(mgr);
            _nPouringCount = _nFinishCount = 0;
            m_Mgr.cow.ChangeEntityState<CowStateEnum>(CowStateEnum.Drying);
            // Each entry into Drying uses up one drier from the farm data.
            DataClassHandler<GameData>.data.farmData.AddDrierNum(-1);
        }

        public override void Execute(EntityBase mgr, float dt)
        {
            base.Execute(mgr, dt);
            if (m_Mgr.cow.IsCowEmpty)
            {
                if(_nPouringCount == _nFinishCount)
                    m_Mgr.ChangeEntityState<MilkingGroupStateEnum>(MilkingGroupStateEnum.Milking);
                return;
            }
            // DryMilking is given the bucket's capacity and dt. A pour starts each time the bucket
            // reports full, without checking the vehicle's capacity.
            m_Mgr.bucket.AddBucketMilk(m_Mgr.cow.DryMilking(m_Mgr.bucket.Capacity, dt));
            if (m_Mgr.bucket.isBucketFull)
            {
                _nPouringCount++;
                PourBucket();
                m_Mgr.bucket.MoveBucketMilkToCache();
            }
        }

        void PourBucket()
        {
            // Coins are credited here after the pour completes, whereas Milking runs
            // ShowMoneyEffect as the pour starts.
            m_Mgr.bucket.PourFullBucket(() =>
            {
                m_Mgr.vehicle.AddBucketToVehicle(m_Mgr.bucket.ClearCache());
                _nFinishCount++;
                ShowMoneyEffect();
            });
        }
    }
}
