/*
 * Two-step cow purchase. The first click on an index shows its preview, and a second click on the
 * same previewed index confirms it. Confirming switches to the existing group or creates a new
 * one, then sends OnCowUnlock with the index.
 */
using Ixberex;

namespace SydaTia.Game
{
	public class CowUpgradeHandler : UpgradeHandler
	{
		public CowUpgradeHandler(){}

		public override void OnUpgradeClick (int index)
		{
			base.OnUpgradeClick (index);
			TDCows conf = TDCowsTable.GetCowConf(m_Conf.keyName);
			if(conf == null){
				return;
			}
			UpgradePanel up = TMonoSingleton<UIMgr>.S.FindPanel(UIID.UpgradePanel) as UpgradePanel;
			if(up != null){
				// A click on a different index only moves the preview; nothing is unlocked or
				// sent.
				if(up.nPreviewingId != index){
					up.ShowPreview(true,index,conf.cowSideName);
				}else{
					if(TSingleton<FarmMgr>.S.GetGroup(index) != null){	//解锁过重新切换
						TSingleton<FarmMgr>.S.SwitchGroup(index,true);
						(TMonoSingleton<UIMgr>.S.FindPanel(UIID.GamingPanel) as GamingPanel).ClosePopUpList();
						(TMonoSingleton<UIMgr>.S.FindPanel(UIID.GamingPanel) as GamingPanel).ResetButtonToggle();
					}else{
						TMonoSingleton<DataAnalysisMgr>.S.CustomEventWithDate("UnlockCowID",conf.id.ToString());
						TSingleton<FarmMgr>.S.CreateNewGroup();
					}
					TSingleton<EventSystem>.S.Send(EventID.OnCowUnlock,index);
				}
			}

		}
	}
}
