/*
 * Singleton that holds the buzzer toggle. It loads from PlayerPrefs on init and writes back only
 * when the value changes.
 */
using UnityEngine;

using Ixberex;

namespace SydaTia.Game
{
	public class Setting : TSingleton<Setting>
	{
		private bool m_IsBuzzerAble;
		private const string BUZZER = "BUZZER";
		public Setting(){}

		public override void OnSingletonInit(){
			LoadPrefs();
		}

		public bool isBuzzerAble
		{
			get{
				return m_IsBuzzerAble;
			}
			set{
				if(m_IsBuzzerAble == value){
					return;
				}
				m_IsBuzzerAble = value;
				// Stored inverted, with 0 meaning on. A missing key, which GetInt reads as 0,
				// therefore starts enabled.
				PlayerPrefs.SetInt(BUZZER, value ? 0 : 1);
			}
		}

		private void LoadPrefs(){
			m_IsBuzzerAble = (PlayerPrefs.GetInt(BUZZER).Equals(0));
		}
	}
}
