/*
 * Guide trigger that reports readiness on each panel update. Ready means more than 8000 coins, a
 * UI node found by the finder, and a current group with no bought goods, either a null or an empty
 * list.
 */
using System;
using Ixberex;
namespace SydaTia.Game
{
	public class CheckGoodTirgger : ITrigger
	{
		private Action<bool,ITrigger> m_Listener;
		private IUINodeFinder m_Finder;
		public CheckGoodTirgger(){}

		public bool isReady{
			get{
				return DataClassHandler<GameData>.data.GetCoins() > 8000 && 
					m_Finder.FindNode(true) != null && 
					(TSingleton<FarmMgr>.S.CurGroup.groupData.boughtGoods == null || 
						TSingleton<FarmMgr>.S.CurGroup.groupData.boughtGoods.Count < 1);
			}
		}

		/// <summary>
		/// The finder must be passed as the first parameter before Start, because isReady calls it.
		/// </summary>
		public void SetParam(object[] param){
			m_Finder = param[0] as IUINodeFinder;
		}

		public void Start (Action<bool, ITrigger> l)
		{
			m_Listener = l;
			TSingleton<EventSystem>.S.Register(EngineEventID.OnPanelUpdate,OnEventListerner);
			// Evaluates once right away, so the listener learns the state without waiting for a
			// panel update.
			OnEventListerner(0);
		}

		public void Stop ()
		{
			m_Listener = null;
			TSingleton<EventSystem>.S.UnRegister(EngineEventID.OnPanelUpdate,OnEventListerner);
		}

		private void OnEventListerner(int key, params object[] args){
			if(m_Listener == null)
				return;
			if(isReady){
				m_Listener(true,this);
			}else{
				m_Listener(false,this);
			}
		}
	}
}
