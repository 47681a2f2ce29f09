using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
	public class TDAchievement
	{
		public int groupIndex;
	}

	public static class TDAchievementTypeTable
	{
		private static List<TDAchievementType> m_DataList = new List<TDAchievementType>();

		public static List<TDAchievementType> dataList
		{
			get { return m_DataList; }
		}

		/// <summary>
		/// Clears the achievements grouped under each type; they are added again as achievements load.
		/// </summary>
		public static void InitAchievements()
		{
			m_DataList.ForEach(p => p.Reset());
		}
	}
}
