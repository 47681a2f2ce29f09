/*
 * Guide trigger that becomes ready once the farm has more than one group. Its event handler passes
 * that readiness to the listener stored by Start.
 */
using System;
using Ixberex;
namespace SydaTia.Game
{
	public class UserTagsCheckTrigger : ITrigger
	{
		private bool m_IsReady;
		private Action<bool, ITrigger> m_Listener;
		public UserTagsCheckTrigger(){}

		public void SetParam(object[] param){
		}

		public void Start (Action<bool, ITrigger> l)
		{
			m_Listener = l;
		}

		public void Stop ()
		{
			m_Listener = null;
		}

		public bool isReady{
			get{
				return TSingleton<FarmMgr>.S.CurGroupCount > 1;
			}
		}

		private void OnEventListener(int key, params object[] args){
			if(isReady){
				m_Listener(true,this);
			}else{
				m_Listener(false,this);
			}
		}
	}
}
