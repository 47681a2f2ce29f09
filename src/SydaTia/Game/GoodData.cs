/*
 * Saved record of one bought good: its id and purchase count.
 */
using Ixberex;

namespace SydaTia.Game
{
	public class GoodData : DataDirtyHandler
	{
		public EInt goodId;

		public EInt boughtCount;
		public GoodData() { }

		public GoodData(int id, int num)
		{
			goodId = id;
			boughtCount = num;
		}
	}
}
