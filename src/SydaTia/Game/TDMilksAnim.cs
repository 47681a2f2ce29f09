/*
 * Holds one row of the milk animation table: an int id plus six string columns, stored exactly as
 * read. Reset is empty, so nothing is derived after ReadRow.
 */
using System.Collections.Generic;
using QarthTool;
using Ixberex;
using UnityEngine;
namespace SydaTia.Game
{
	public class TDMilksAnim
	{
		
		EInt m_Id = 0;
		
		string m_TickMilk;
		
		string m_ClickMilk;
		
		string m_BurstMilk;
		
		string m_DryMilk_Enter;
		
		string m_DryMilk_Loop;
		
		string m_Rest;
		
		public void Reset()
		{
		}
		
		public int id
		{
			get
			{
				return (int)m_Id;
			}
		}
		public string tickMilk
		{
			get
			{
				return m_TickMilk;
			}
		}
		public string clickMilk
		{
			get
			{
				return m_ClickMilk;
			}
		}
		public string burstMilk
		{
			get
			{
				return m_BurstMilk;
			}
		}
		public string dryMilk_Enter
		{
			get
			{
				return m_DryMilk_Enter;
			}
		}
		public string dryMilk_Loop
		{
			get
			{
				return m_DryMilk_Loop;
			}
		}
		public string rest
		{
			get
			{
				return m_Rest;
			}
		}
		
		public void ReadRow(DataStreamReader dataR, int[] filedIndex)
		{
			int subIndex = 0;
			while (true)
			{
				// A return of -1 ends the row; any other value indexes filedIndex.
				subIndex = dataR.MoreFieldOnRow();
				if (subIndex == -1)
				{
					break;
				}
				// Entry 0 reads the int id, and entries 1 to 6 read strings in GetFieldHeadIndex
				// order. For example, an entry of 4 goes to m_DryMilk_Enter. Other values store
				// nothing.
				switch (filedIndex[subIndex])
				{
				case 0:
					{
					    m_Id = dataR.ReadInt();
					    break;
					}
				case 1:
					{
					    m_TickMilk = dataR.ReadString();
					    break;
					}
				case 2:
					{
					    m_ClickMilk = dataR.ReadString();
					    break;
					}
				case 3:
					{
					    m_BurstMilk = dataR.ReadString();
					    break;
					}
				case 4:
					{
					    m_DryMilk_Enter = dataR.ReadString();
					    break;
					}
				case 5:
					{
					    m_DryMilk_Loop = dataR.ReadString();
					    break;
					}
				case 6:
					{
					    m_Rest = dataR.ReadString();
					    break;
					}
				default:
					break;
				}
			}
		}
		
		public static Dictionary<string, int> GetFieldHeadIndex()
		{
			// Keys keep the underscores of "DryMilk_Enter" and "DryMilk_Loop". Each number must
			// stay equal to its case in ReadRow.
			Dictionary<string, int> result = new Dictionary<string, int>(7);
			result.Add("Id", 0);
			result.Add("TickMilk", 1);
			result.Add("ClickMilk", 2);
			result.Add("BurstMilk", 3);
			result.Add("DryMilk_Enter", 4);
			result.Add("DryMilk_Loop", 5);
			result.Add("Rest", 6);
			return result;
		}
	}
}
