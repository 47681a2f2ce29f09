/*
 * Holds one row of the milking events table: an id plus a minimum and a maximum delta time.
 * ReadRow reads these from the reader using the header numbers from GetFieldHeadIndex, and Reset
 * has nothing to derive.
 */
using System.Collections.Generic;
using QarthTool;
using Ixberex;
using UnityEngine;
namespace SydaTia.Game
{
	public class TDMilkingEvents
	{
		
		EInt m_Id = 0;
		
		EFloat m_MinDeltaTime = 0;
		
		EFloat m_MaxDeltaTime = 0;
		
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
		public float minDeltaTime
		{
			get
			{
				return (float)m_MinDeltaTime;
			}
		}
		public float maxDeltaTime
		{
			get
			{
				return (float)m_MaxDeltaTime;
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
				// Values other than 0, 1 and 2 are skipped. A row without the delta columns leaves
				// both times at their initial 0.
				switch (filedIndex[subIndex])
				{
				case 0:
					{
					    m_Id = dataR.ReadInt();
					    break;
					}
				case 1:
					{
					    m_MinDeltaTime = dataR.ReadFloat();
					    break;
					}
				case 2:
					{
					    m_MaxDeltaTime = dataR.ReadFloat();
					    break;
					}
				default:
					break;
				}
			}
		}
		
		public static Dictionary<string, int> GetFieldHeadIndex()
		{
			Dictionary<string, int> result = new Dictionary<string, int>(3);
			result.Add("Id", 0);
			result.Add("MinDeltaTime", 1);
			result.Add("MaxDeltaTime", 2);
			return result;
		}
	}
}
