/*
 * Buys a cleaner. After the click sound it looks up the goods price and, only if the coins cover
 * it, deducts them, logs the purchase and unlocks the cleaner.
 */
using Ixberex;

namespace SydaTia.Game
{
	public class CleanerUpgradeHandler : UpgradeHandler
	{
		public CleanerUpgradeHandler(){}

		public override void OnUpgradeClick (int index)
		{
			base.OnUpgradeClick (index);
			TDGoods conf = TDGoodsTable.GetGoodConfByName(m_Conf.keyName);
			if(conf == null){
				return;
			}
			if(PlayerInfoMgr.AddCoins(-1 * conf.numPrice)){
				TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("PurchaseCleaner",m_Conf.keyName);
				TSingleton<FarmMgr>.S.UnlockCleaner(m_Conf.keyName);
			}
		}
	}
}
