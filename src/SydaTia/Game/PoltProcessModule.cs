/*
 * Text processor that, once awake, replaces the <user_name> token in drama text with the string
 * from UserNameGetter. Until OnComAwake runs, ProcessDrama has no token registered.
 */
using Ixberex;

namespace SydaTia.Game
{
	public class PoltProcessModule : AbstractModule 
	{
		RegexHelper m_RegexHelper = new RegexHelper();

		public PoltProcessModule(){}

		public string ProcessDrama(string rawValue)
		{
			return m_RegexHelper.ProcessString(rawValue);
		}

		protected override void OnComAwake()
		{
			m_RegexHelper.RegisterKeyProcess("<user_name>", UserNameGetter);
		}

		private string UserNameGetter()
		{
			return "MeadowFox";
		}
	}
}
