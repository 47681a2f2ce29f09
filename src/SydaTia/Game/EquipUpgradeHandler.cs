/*
 * Upgrades the current group's equipment. The price for the key's upgrade type comes from that
 * group's data. A successful deduction logs the event and raises the type's level by one through
 * UpgradeSkin.
 */
using Ixberex;

namespace SydaTia.Game
{
	/// <summary>
	/// 设备升级
	/// </summary>
	public class EquipUpgradeHandler : UpgradeHandler
	{
		public EquipUpgradeHandler(){}

		public override void OnUpgradeClick (int index)
		{
			base.OnUpgradeClick (index);
			int currentGroupId = TSingleton<FarmMgr>.S.CurGroupIndex;
			GroupUpgradeType type = m_Conf.keyName.GetStringEnum<GroupUpgradeType>();
			BigInteger price = DataClassHandler<GameData>.data.farmData.GetGroupData(currentGroupId).GetUpdatePrice(type);
			// AddCoins deducts nothing when the balance would go negative, so the skin upgrade
			// happens only after payment.
			if(PlayerInfoMgr.AddCoins(-1 * price)){
				TMonoSingleton<DataAnalysisMgr>.S.CustomEventWithDate("UpgradeMilkingGroup",type.ToString());
				PlayerInfoMgr.UpgradeSkin(currentGroupId,type);
			}
		}
	}
}
