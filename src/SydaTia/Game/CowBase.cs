/*
 * Tracks one cow's milk stock between zero and a capacity taken from the group's upgrade data plus
 * its scene attribute. The stock changes three ways: timed milking, timed regeneration while
 * resting, and clicks; each change clamps the stock and writes it back to the group's saved data.
 * Initialize must run first: it sets capacity, restores the saved stock, adds a level bonus and
 * subscribes to upgrade and skin events. StartLogic then builds the cow state machine that
 * cowState reads. Clicks raise a click speed, which Tick drops back to 1 after a 0.4-second pause.
 */
using UnityEngine;

using Ixberex;
using System;
using System.Collections.Generic;

using Random = UnityEngine.Random;

namespace SydaTia.Game
{
	public class CowBase : GroupEntity {
		/// <summary>
		/// These multipliers scale milked and regenerated amounts; the level multiplier starts at 1
		/// and is only ever increased.
		/// </summary>
		protected float m_ProductRatio = 1;
		protected float m_LevelupRatio = 1;
		/// <summary>
		/// Starts at 1, rises by 0.2 per click, and is reset to 1 by Tick once clicks stop.
		/// </summary>
		protected float m_ClickSpeed = 1;
		private Dictionary<int, TDGroupUpgrades> m_UpgradeConfs;
		protected TDCows m_Conf;
        private KimochiCtrller m_Emotion;

		#region 挂机参数
		protected double m_Capacity;
		public double m_Current; //当前剩余量
		#endregion

        protected bool m_InItemBurst;

		public double Capacity {
			get { return m_Capacity; }
		}

		public double Current {
			get { return m_Current; }
		}

		public bool IsItemBursting {
			get { return m_InItemBurst; }
			set { this.m_InItemBurst = value; }
		}

		public float ProductRatio {
			set { this.m_ProductRatio = value; }
		}

		public float LevelUpRatio {
			get { return this.m_LevelupRatio; }
		}

		//奶牛没奶
		public bool IsCowEmpty {
			get { return m_Current <= 0; }
		}

		/// <summary>
		/// The fraction of capacity that is left; with zero capacity the double division gives
		/// infinity or NaN before the cast.
		/// </summary>
		public float milkLeftPerc {
			get { return (float)(m_Current / m_Capacity); }
		}

		//奶是否挤满了
		public bool IsCowFull {
			get { return m_Current >= m_Capacity; }
		}

		//获取当前奶牛状态
		public CowStateEnum cowState {
			get {
				// Requires StartLogic to have run and a CowState to be current, because the cast
				// result is used directly.
				return (m_FSM.fsmMachine.currentState as CowState).CurrentStateEnum;
			}
		}

		public int cowId {
			get {
				return m_ID;
			}
		}

		protected float m_LastClickTime;

		public override void Initialize(int groupId, ResLoader loader, MilkingGroupData data) {
			base.Initialize(groupId, loader, data);
			m_UpgradeConfs = TDGroupUpgradesTable.GetTypeUpgrades(m_ID);
			m_Conf = TDCowsTable.GetData(groupId);

			m_InItemBurst = false;

			// Calling with no parameters makes SetCapacity recompute unconditionally, so capacity
			// exists before the saved stock is restored.
			SetCapacity(0);//先要计算容量然后初始化当前数值
			m_Current = data.curMilkNum;
			//等级加成
			float radio = TDConstTable.QueryFloat(ConstType.LEVELUP_RADIO_RATE, 0.1f);
			// Each of the four equipment levels, cast to int, adds one rate step: levels 2, 1, 0
			// and 3 at rate 0.1 raise the ratio from 1 to 1.6.
			this.m_LevelupRatio += ((int)data.ep_body + (int)data.ep_head + (int)data.ep_foot + (int)data.ep_tail) * radio;
			// Both handlers receive every such event and filter by the id carried in the first
			// parameter.
			TSingleton<EventSystem>.S.Register((int)EventID.GroupUpgrade, SetCapacity);
			TSingleton<EventSystem>.S.Register((int)EventID.ChangeSkin, ChangeSkin);
		}

		private void ChangeSkin(int key, params object[] param) {
			bool update = true;
			// Events with two or more parameters are ignored unless the first one is this cow's
			// id.
			if (param != null && param.Length > 1) {
				int id = (int)param[0];
				if (id != this.m_ID) { update = false; }
			}
			if (update) {
				int id = (int)param[0];
				// The skin set is looked up for the event's id: the empty set while resting, the
				// normal set otherwise.
				List<TDSkin> list = TDSkinTable.getSkinMsgAll(id, this.cowState == CowStateEnum.Resting ? "empty" : "normal");
				if (list != null && list.Count > 0) {
					(this.m_EntityModel as CowModel).ChangeSkin(list);
				}
				// Each applied skin change also adds one rate step to the level multiplier, the
				// same step Initialize uses per equipment level.
				this.m_LevelupRatio += TDConstTable.QueryFloat(ConstType.LEVELUP_RADIO_RATE, 0.1f);
			}
		}

		private void SetCapacity(int key, params object[] param) {
			bool update = true;
			// Only events with two or more parameters are filtered, and they must name this group
			// and the Capacity upgrade; calls with fewer parameters, such as the one from
			// Initialize, always recompute.
			if (param != null && param.Length > 1) {
				//检查被升级的类型
				int groupId = (int)param[0];
				GroupUpgradeType type = (GroupUpgradeType)param[1];
				if (groupId != m_ID || type != GroupUpgradeType.Capacity) { update = false; }
			}
			if (update) {
				// Capacity is the stored upgrade value plus the scene attribute truncated to int;
				// for example, 500 plus 37.8 gives 537.
				m_Capacity = DataClassHandler<GameData>.data.farmData.GetGroupData(m_ID).GetUpdateData(GroupUpgradeType.Capacity) +
				(int)TSingleton<FarmMgr>.S.GetGroup(m_ID).GetSceneAttrByType(GroupUpgradeType.Capacity);
			}
		} 

		/// <summary>
		/// Places the cow, creates its model, attaches the emotion object at the configured offset,
		/// then loads the milk visuals through the model. m_Conf must already be set by Initialize.
		/// </summary>
		public override void LoadEntityRes() {
            transform.position = m_Conf.PosVec;
            
            m_EntityModel = new CowModel(this);
            var emotionRes = m_Loader.LoadSync("Kimochi");
            var emotion = GameObject.Instantiate(emotionRes, transform) as GameObject;
            emotion.SetLocalPos(m_Conf.EmotionPosVec);
            m_Emotion = emotion.GetComponent<KimochiCtrller>();
            (m_EntityModel as CowModel).LoadCowOthers(m_Loader, m_Conf);

            m_IsLoaded = true;
		}

		/// <summary>
		/// The states look up modelMgr when first entered, so the machine must be built after
		/// LoadEntityRes has created the model.
		/// </summary>
		public override void StartLogic() {
			m_FSM = new CowFSM(this);
			m_FSM.RegisterState();
		}

        public override void Tick(float deltaTime) {
            base.Tick(deltaTime);
			// Resets only once the last click is more than 0.4 seconds old, so rapid clicks keep
			// the speed climbing.
			if (m_ClickSpeed > 1 && Time.time - m_LastClickTime > 0.4f) {
				m_ClickSpeed = 1;
			}
		}

		//挤奶逻辑
		public double Milking(float deltaTime = 1f) {
			//先读表/玩家的当前等级，算出每秒挤到的奶乘目标挤奶间隔
			double value = DataClassHandler<GameData>.data.farmData.GetGroupData(m_ID).GetUpdateData(GroupUpgradeType.TickMilk) +
			(int)TSingleton<FarmMgr>.S.GetGroup(m_ID).GetSceneAttrByType(GroupUpgradeType.TickMilk);

            // A rate of 10 per second with product ratio 1, level ratio 1.6 and deltaTime 0.5
            // gives 8; during an item burst this becomes 40 with the default burst ratio of 5.
            value *= m_ProductRatio * m_LevelupRatio * deltaTime;
            if (m_InItemBurst) {
                value *= TDConstTable.QueryInt(ConstType.BURST_ITEM_RATIO, 5);
            }
			// At most the remaining stock is taken: with 5 left and 8 requested, 5 is returned and
			// the stock drops to zero.
			if (m_Current > value) { m_Current -= value; }
			else {
				value = m_Current;
				m_Current = 0; //流结束
			}
			// Saves the new stock after every change, so the group data mirrors m_Current.
			m_Data.SetCowMilkNum(m_Current);
			return value; //这一段时间应该被挤出的奶
		}

		//挤空奶
		public double DryMilking(double tickNum, float deltaTime = 1f) {
			// The caller supplies the rate, and unlike Milking no product, level or burst
			// multiplier applies here.
			double value = tickNum * deltaTime;

			if (m_Current > value) { m_Current -= value; }
			else {
				value = m_Current;
				m_Current = 0; //流结束
			}
			m_Data.SetCowMilkNum(m_Current);
			return value; //这一段时间应该被挤出的奶
		}

        //奶恢复
        public bool Resting(float deltaTime = 1f) {
			// Returns true once the stock reaches capacity, including when it was already full.
			// Regeneration reads the RegenMilk upgrade.
			bool resFull = false;
            if (m_Current < m_Capacity) {
				//先读表/玩家的当前等级，算出每秒应该恢复到的奶，得到增量
                double value = DataClassHandler<GameData>.data.farmData.GetGroupData(m_ID).GetUpdateData(GroupUpgradeType.RegenMilk)
				               + (int)TSingleton<FarmMgr>.S.GetGroup(m_ID).GetSceneAttrByType(GroupUpgradeType.RegenMilk);
				value *= deltaTime;
				if (m_InItemBurst) {
					value *= TDConstTable.QueryInt(ConstType.BURST_ITEM_RATIO, 5);
				}
                // The ratios apply after the burst factor: 4 per second over 1 second with ratios
                // 1 and 1.5 and no burst adds 6.
                this.m_Current += value * this.m_ProductRatio * m_LevelupRatio;
                // Clamped so that the stock never exceeds capacity.
                if (m_Current >= m_Capacity) {
                    m_Current = m_Capacity;
					resFull = true;
                }
				m_Data.SetCowMilkNum(m_Current);
            } else {
				resFull = true;
			}
			return resFull;
		}

        public float ClickSpeed {
            get { return m_ClickSpeed; }
        }

		//点击奶
		public double ClickMilk() {
			//先读表/玩家的当前等级，算出每秒挤到的奶乘目标挤奶间隔
			double value = DataClassHandler<GameData>.data.farmData.GetGroupData(m_ID).GetUpdateData(GroupUpgradeType.ClickMilk) +
				(int)TSingleton<FarmMgr>.S.GetGroup(m_ID).GetSceneAttrByType(GroupUpgradeType.ClickMilk);

			// Click yield ignores deltaTime and the product and level ratios; only the burst ratio
			// scales it.
			if (m_InItemBurst) {
				value *= TDConstTable.QueryInt(ConstType.BURST_ITEM_RATIO, 5);
			}
			
			if (m_Current > value) { m_Current -= value; }
			else {
				value = m_Current;
				m_Current = 0; //流结束
			}
			m_Data.SetCowMilkNum(m_Current);
			//触发UI事件,并播放粒子特效和音效
            UIUtils.ShowPopMsg(string.Format("{0:N0}", value), new Vector3(215, -200, 0));
            PlayClickSound();

            // Five quick clicks raise the speed from 1 to 2; the milking state reads this value to
            // pick its burst animations and to scale the milk animation speed.
            m_ClickSpeed += 0.2f;
            m_LastClickTime = Time.time;
			return value; //这一段时间应该被挤出的奶
		}

		/// <summary>
		/// Refills to full capacity, saves it, plays the recover effect at the cow and broadcasts
		/// MilkRecover.
		/// </summary>
		public void Relive() {
			m_Current = m_Capacity;
			m_Data.SetCowMilkNum(m_Current);
			TMonoSingleton<EffectContol>.S.PlayEffect(this.transform.position, "Eff_Recover");
			TSingleton<EventSystem>.S.Send<EventID>(EventID.MilkRecover);
		}


        //设定奶牛开心状态（true=开心，false=不开心）
        public void SetCowHappy(bool state) {
            if (m_Emotion != null) {
                m_Emotion.SetKimochii(state);
            }
        }
		

        //挤奶音效
        private void PlayClickSound() {
            // Picks one of three sounds by cow id modulo 3, so ids 0, 3 and 6 share a sound.
            TMonoSingleton<AudioMgr>.S.PlaySoundSingleton("nainiu" + (m_ID % 3), false);
        }
    }
}
