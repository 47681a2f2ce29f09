/*
 * Base for upgrade item actions. SetInfo stores the item config that subclasses read by key name
 * in OnUpgradeClick, so it must be called first.
 */
using Ixberex;

namespace SydaTia.Game
{
	public class UpgradeHandler
	{
		//view config
		protected TDUpgradeItems m_Conf;

		protected BigInteger m_UpgradeCost;


		public UpgradeHandler(){}

		public TDUpgradeItems itemConf{
			get{
				return m_Conf;
			}
		}

		public void SetInfo(TDUpgradeItems conf){
			m_Conf = conf;
		}

		public virtual void InitAsNewPlayer(){}

		public virtual void InitValue(){}

		public virtual void OnUpgradeClick(int index){
			// The subclasses call this first, so a click plays the sound even when the purchase
			// then fails.
			TMonoSingleton<AudioMgr>.S.PlaySound(SoundButton.defaultClickSound);
		}
	}
}
