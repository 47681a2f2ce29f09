/*
 * Logs the in-app purchase by key name, then hands the matching purchase table entry to the
 * purchase manager; no coins change here.
 */
using Ixberex;

namespace SydaTia.Game
{
	/// <summary>
	/// 内购升级
	/// </summary>
	public class IapUpgradeHandler : UpgradeHandler
	{
		public IapUpgradeHandler(){}

		public override void OnUpgradeClick (int index)
		{
			base.OnUpgradeClick (index);
			TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("PurchaseIAP",m_Conf.keyName);
			TMonoSingleton<PurchaseMgr>.S.DoPurchase(TDPurchaseTable.GetData(m_Conf.keyName));
		}
	}
}
