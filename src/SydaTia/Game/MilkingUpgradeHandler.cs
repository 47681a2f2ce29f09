/*
 * Follows the same payment path as the equipment upgrade. On success it calls UpgradeGroupLvl,
 * which raises the level by one and sends GroupUpgrade rather than ChangeSkin.
 */
using Ixberex;

namespace SydaTia.Game
{
	/// <summary>
	/// 产奶升级
	/// </summary>
	public class MilkingUpgradeHandler : UpgradeHandler
	{
		public MilkingUpgradeHandler(){}

		public override void OnUpgradeClick (int index)
		{
			base.OnUpgradeClick (index);

			int currentGroupId = TSingleton<FarmMgr>.S.CurGroupIndex;
			GroupUpgradeType type = m_Conf.keyName.GetStringEnum<GroupUpgradeType>();

			// The price depends on the current group's state for this type and is read before
			// payment.
			BigInteger price = DataClassHandler<GameData>.data.farmData.GetGroupData(currentGroupId).GetUpdatePrice(type);
			if(PlayerInfoMgr.AddCoins(-1 * price)){
				TMonoSingleton<DataAnalysisMgr>.S.CustomEventWithDate("UpgradeMilkingGroup",type.ToString());
				PlayerInfoMgr.UpgradeGroupLvl(currentGroupId,type);
			}
		}
	}
}
