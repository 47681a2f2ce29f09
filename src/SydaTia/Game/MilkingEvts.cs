/*
 * Pooled timed farm events. The base InitEvt stores the group and a random delay range and marks
 * the event free. ResetTimer picks a new delay, schedules OnEvtTrigger and marks the event busy,
 * and the trigger marks it free again. Bugs and Shits start counting at init, show their item when
 * the timer fires and hide it when cleared, so they repeat: wait, appear, get cleared, wait. Burst
 * starts free; clearing it starts a burst effect and a counted cooldown.
 */
using System;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game {
	public class MilkingEvts : ICacheAble {
		bool m_CacheFlag;

		protected int m_GroupId;
		/// <summary>
		/// Timer id from Post2Scale. Values of 0 or below are treated as no pending timer.
		/// </summary>
		protected int m_EvtTimer;
		protected bool m_IsEvtFree;
		protected float m_DeltaTime;
		protected float m_MinDeltaTime;
		protected float m_MaxDeltaTime;

		public bool isFree {
			get { return m_IsEvtFree; }
		}

		public virtual void InitEvt(int groupId, float minDeltaTime, float maxDeltaTime) {
			m_GroupId = groupId;
			m_MinDeltaTime = minDeltaTime;
			m_MaxDeltaTime = maxDeltaTime;
			// For a range of 5 to 10, the delay is a float between 5 and 10.
			m_DeltaTime = UnityEngine.Random.Range(m_MinDeltaTime, m_MaxDeltaTime);
			m_IsEvtFree = true;
		}

		protected virtual void ResetTimer() {
			m_DeltaTime = UnityEngine.Random.Range(m_MinDeltaTime, m_MaxDeltaTime);
			// Any pending timer is cancelled first, so only one trigger timer is live at a time.
			if (m_EvtTimer > 0) {
				TMonoSingleton<Timer>.S.Cancel(m_EvtTimer);
			}
			m_EvtTimer = TMonoSingleton<Timer>.S.Post2Scale(OnEvtTrigger, m_DeltaTime);
			m_IsEvtFree = false;
		}

		protected virtual void OnEvtTrigger(int count) {
			if (m_EvtTimer > 0) {
				TMonoSingleton<Timer>.S.Cancel(m_EvtTimer);
			}
			// Free now means the item is showing and waits for the player to clear it through
			// CheckEvt.
			m_IsEvtFree = true;
		}

		public virtual void ClearEvt() {
			ResetTimer();
		}

		#region ICacheAble implementation
		public bool cacheFlag {
			get { return m_CacheFlag; }
			set { m_CacheFlag = value; }
		}
		public void OnCacheReset() {
			m_IsEvtFree = false;
			// Cancels the timer when the object returns to the pool, so it does not fire for its
			// old group.
			if (m_EvtTimer > 0) {
				TMonoSingleton<Timer>.S.Cancel(m_EvtTimer);
			}
		}
		public void Recycle2Cache() {
			TSingleton<ObjectPool<MilkingEvts>>.S.Recycle(this);
		}
		#endregion
	}

	public class MilkingEvtBugs : MilkingEvts {
		public override void InitEvt(int groupId, float minDeltaTime, float maxDeltaTime) {
			base.InitEvt(groupId, minDeltaTime, maxDeltaTime);
			// Starts counting at once, so the first bugs appear after one random delay.
			ResetTimer();
		}

		protected override void OnEvtTrigger(int count) {
			base.OnEvtTrigger(count);
			TSingleton<FarmMgr>.S.ShowBugs(m_GroupId, true);
		}

		public override void ClearEvt() {
			base.ClearEvt();
			TSingleton<FarmMgr>.S.ShowBugs(m_GroupId, false);
			// The reward spawns at the mosquito of the group currently shown. Coins are added when
			// the ShowSmallMoney callback runs.
			if (TSingleton<FarmMgr>.S.CurGroup != null && TSingleton<FarmMgr>.S.CurGroup.Mosquito != null) {
				TSingleton<MoneyManager>.S.ShowSmallMoney(TSingleton<FarmMgr>.S.CurGroup.Mosquito.transform.position, () => {
					PlayerInfoMgr.AddCoins((BigInteger)TDConstTable.QueryInt(ConstType.MOSQUITO_GOLD, 0));
				});
			}
		}
	}
		
	public class MilkingEvtShits : MilkingEvts {
		public override void InitEvt(int groupId, float minDeltaTime, float maxDeltaTime) {
			base.InitEvt(groupId, minDeltaTime, maxDeltaTime);
			ResetTimer();
		}

		protected override void OnEvtTrigger(int count) {
			base.OnEvtTrigger(count);
			TSingleton<FarmMgr>.S.ShowShit(m_GroupId, true);
		}

		public override void ClearEvt() {
			base.ClearEvt();
			TSingleton<FarmMgr>.S.ShowShit(m_GroupId, false);
		}
	}
		
	public class MilkingEvtBurst : MilkingEvts {
		int m_Cd;
		bool m_IsMilkBursting;
		int m_BurstTimer;

		public override void InitEvt(int groupId, float minDeltaTime, float maxDeltaTime) {
			// No ResetTimer here, so a burst event starts free and the first ClearEvt starts a
			// burst.
			base.InitEvt(groupId, minDeltaTime, maxDeltaTime);
		}

		protected override void ResetTimer() {
			// Clearing is ignored while a burst is still running.
			if (m_IsMilkBursting) {
				return;
			}
			if (m_EvtTimer > 0) {
				TMonoSingleton<Timer>.S.Cancel(m_EvtTimer);
			}
			// Cooldown is the delay from InitEvt minus the burst level, clamped to 2–30 and then
			// truncated. A delay of 12.7 at level 3 gives 9. At level 15 it gives 2.
			m_Cd = (int)Mathf.Clamp(m_DeltaTime + (int)DataClassHandler<GameData>.data.farmData.burstLvl * -1, 2f, 30f);
			// OnEvtTrigger compares the count it receives against m_Cd.
			m_EvtTimer = TMonoSingleton<Timer>.S.Post2Scale(OnEvtTrigger, 1, m_Cd);
			m_IsEvtFree = false;

			TSingleton<FarmMgr>.S.BurstMilking(m_GroupId, true);
			DataClassHandler<GameData>.data.farmData.AddBurstNum(-1);
			// Tells listeners the cooldown length with 0 elapsed.
			TSingleton<EventSystem>.S.Send(EventID.MilkBurstCd, new object[] { m_Cd, 0 });
			// set flag
			m_IsMilkBursting = true;
			float burstTime = TDConstTable.QueryFloat(ConstType.BURST_ITEM_TIME, 10f);
			// The burst effect lasts BURST_ITEM_TIME (default 10) separately from the cooldown,
			// and OnBurstOver ends it.
			m_BurstTimer = TMonoSingleton<Timer>.S.Post2Scale(OnBurstOver, burstTime);
		}

		protected override void OnEvtTrigger(int count) {
			TSingleton<EventSystem>.S.Send(EventID.MilkBurstCd, new object[] { m_Cd, count });
			// Earlier calls only report progress. The event becomes free once the count reaches
			// the cooldown.
			if (count >= m_Cd) {
				if (m_EvtTimer > 0) {
					TMonoSingleton<Timer>.S.Cancel(m_EvtTimer);
				}
				m_IsEvtFree = true;

				Debug.Log("CD ok");
			}
		}

		void OnBurstOver(int count) {
			// Clears the flag so the next ClearEvt can start another burst.
			m_IsMilkBursting = false;
			TSingleton<FarmMgr>.S.BurstMilking(m_GroupId, false);
		}
	}
}
