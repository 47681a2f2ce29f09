/*
 * Guide trigger that, once started, answers each BuildGuide event by telling its listener whether
 * the player holds more than 8000 coins. Stop drops both the listener and the event registration.
 */
using System;
using Ixberex;
namespace SydaTia.Game
{
	public class BuidGuideTrigger : ITrigger
	{
		private Action<bool,ITrigger> m_Listener;
		public BuidGuideTrigger(){}

		public bool isReady{
			get{
				return DataClassHandler<GameData>.data.GetCoins() > 8000;
			}
		}

		public void SetParam(object[] param){}

		public void Start (Action<bool, ITrigger> l)
		{
			m_Listener = l;
			TSingleton<EventSystem>.S.Register(EventID.BuildGuide,OnEventListerner);
		}

		public void Stop ()
		{
			m_Listener = null;
			TSingleton<EventSystem>.S.UnRegister(EventID.BuildGuide,OnEventListerner);
		}

		private void OnEventListerner(int key, params object[] args){
			if(isReady){
				m_Listener(true,this);
			}else{
				m_Listener(false,this);
			}
		}
	}
}
