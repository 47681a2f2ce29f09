/*
 * Holds one row of the goods table, with each column exposed through a read-only property. It also
 * derives a BigInteger price from the price text. The table calls ReadRow first and Reset second,
 * so numPrice holds a value only after both have run.
 */
using System.Collections.Generic;
using QarthTool;
using Ixberex;
using UnityEngine;
namespace SydaTia.Game
{
	public class TDGoods
	{
		
		EInt m_Id = 0;
		
		/// <summary>
		/// Derived rather than read from the file, and set only by NumericalPrice.
		/// </summary>
		BigInteger m_NumPrice;
		
		string m_GoodId;
		
		string m_Price;
		
		EFloat m_PriceRatio = 0;
		
		EInt m_GoodCount = 0;
		
		public BigInteger numPrice
		{
			get
			{
				return m_NumPrice;
			}
		}
		
		public void Reset()
		{
		    NumericalPrice();
		}
		
		void NumericalPrice()
		{
		    // A missing or empty price leaves m_NumPrice unassigned instead of parsing it.
		    if (string.IsNullOrEmpty(price))
		    {
		        return;
		    }
		    m_NumPrice = new BigInteger(price);
		}
		
		public int id
		{
			get
			{
				return (int)m_Id;
			}
		}
		public string goodId
		{
			get
			{
				return m_GoodId;
			}
		}
		public string price
		{
			get
			{
				return m_Price;
			}
		}
		public float priceRatio
		{
			get
			{
				return (float)m_PriceRatio;
			}
		}
		public int goodCount
		{
			get
			{
				return (int)m_GoodCount;
			}
		}
		
		public void ReadRow(DataStreamReader dataR, int[] filedIndex)
		{
			int subIndex = 0;
			while (true)
			{
				subIndex = dataR.MoreFieldOnRow();
				if (subIndex == -1)
				{
					break;
				}
				// The value at filedIndex[subIndex] is one of the numbers GetFieldHeadIndex
				// assigns to a header. Any value outside 0 to 4 falls to the default branch and
				// stores nothing.
				switch (filedIndex[subIndex])
				{
				case 0:
					{
					    m_Id = dataR.ReadInt();
					    break;
					}
				case 1:
					{
					    m_GoodId = dataR.ReadString();
					    break;
					}
				case 2:
					{
					    m_Price = dataR.ReadString();
					    break;
					}
				case 3:
					{
					    m_PriceRatio = dataR.ReadFloat();
					    break;
					}
				case 4:
					{
					    m_GoodCount = dataR.ReadInt();
					    break;
					}
				default:
					break;
				}
			}
		}
		
		public static Dictionary<string, int> GetFieldHeadIndex()
		{
			Dictionary<string, int> result = new Dictionary<string, int>(5);
			result.Add("Id", 0);
			result.Add("GoodId", 1);
			result.Add("Price", 2);
			result.Add("PriceRatio", 3);
			result.Add("GoodCount", 4);
			return result;
		}
	}
}
