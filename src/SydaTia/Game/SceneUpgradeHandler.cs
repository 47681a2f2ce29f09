/*
 * Buys a scene item. After the click sound, the goods price is deducted if affordable and the
 * unlock is logged. The item is unlocked by its scene-item id when a scene config matches the key
 * name.
 */
using Ixberex;

namespace SydaTia.Game
{
	/// <summary>
	/// 场景物件升级
	/// </summary>
	public class SceneUpgradeHandler : UpgradeHandler
	{
		public SceneUpgradeHandler(){}

		public override void OnUpgradeClick (int index)
		{
			base.OnUpgradeClick (index);

			TDGoods conf = TDGoodsTable.GetGoodConfByName(m_Conf.keyName);
			if(conf == null){
				return;
			}
			if(PlayerInfoMgr.AddCoins(-1 * conf.numPrice)){
				TMonoSingleton<DataAnalysisMgr>.S.CustomEventWithDate("UnlockSceneItem",conf.id.ToString());
				TDSceneItems tds = TDSceneItemsTable.GetSceneItemConf(m_Conf.keyName);
				if(tds != null){
					TSingleton<FarmMgr>.S.UnlockSceneItem(tds.id);
				}
			}
		}
	}
}
