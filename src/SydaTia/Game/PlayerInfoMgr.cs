/*
 * Static player-data front over the saved GameData. It exposes the coin balance, guarded coin
 * changes and group upgrade levels, and announces each change through the event system. The
 * constructor loads the data and enables auto-save, so the static members work on the loaded
 * instance.
 */
using UnityEngine;

using Ixberex;

namespace SydaTia.Game
{
	public class PlayerInfoMgr : DataClassHandler<GameData>
    {
        public PlayerInfoMgr()
        {
            Load();
            CheckFirstInit();
            EnableAutoSave();
        }

        protected void CheckFirstInit()
        {

        }

        /// <summary>
        /// 事件系统
        /// </summary>
        public static EventSystem itemEventSystem = new EventSystem();

        /// <summary>
        /// 数值标记器
        /// </summary>
        public static DataDirtyRecorder dataDirtyRecorder = new DataDirtyRecorder();

		public static BigInteger playerCoins{
			get{
				return m_Data.GetCoins();
			}
		}

		/// <summary>
		/// 增减玩家游戏币
		/// </summary>
		/// <param name="count">负数为减少</param>
		/// <returns>数量不足则返回false</returns>
		public static bool AddCoins(BigInteger count){
			// Spending is checked first. With 100 coins, -150 would give -50, so it returns false
			// and leaves the balance unchanged; -100 reaches exactly 0 and succeeds.
			if(count < 0){
				if(playerCoins + count < 0){
					return false;
				}
				m_Data.AddGoldCount(count);
			}else{
				m_Data.AddGoldCount(count);
				TMonoSingleton<AudioMgr>.S.PlaySound(TDConstTable.QueryString<ConstType>(ConstType.SOUND_MONEY,string.Empty));
			}
			TSingleton<EventSystem>.S.Send(EventID.OnCoinsAdd, count > 0);
			
			return true;
		}

		public static void UpgradeGroupLvl(int groupId,GroupUpgradeType type)
		{
			m_Data.farmData.AddGroupUpgradeLvl(type,groupId,1);
			TSingleton<EventSystem>.S.Send(EventID.GroupUpgrade,groupId,type);
		}

		public static int GetGroupUpgradeLvl(int groupId,GroupUpgradeType type){
			return m_Data.farmData.GetGroupUpgradeLvl(type,groupId);
		}

		public static void UpgradeSkin(int groupId,GroupUpgradeType type)
		{
			// Writes to the same level store as UpgradeGroupLvl; only the event sent differs.
			m_Data.farmData.AddGroupUpgradeLvl(type,groupId,1);
			TSingleton<EventSystem>.S.Send(EventID.ChangeSkin, groupId,type);
		}
    }
}
