/*
 * Holds one row of the group upgrade table: an id, an upgrade name, the cow id it belongs to, and
 * a set of price, data, level-limit and decrease columns. Each value is exposed through a
 * read-only property that converts the stored EInt or EFloat to int or float. ReadRow fills the
 * fields from one reader row. GetFieldHeadIndex supplies the header-to-number map that the table
 * passes to the reader, so its numbers and ReadRow's cases must agree. Reset is empty but is still
 * called by the table after every row.
 */
using System.Collections.Generic;
using QarthTool;
using Ixberex;
using UnityEngine;
namespace SydaTia.Game
{
	public class TDGroupUpgrades
	{
		
		EInt m_Id = 0;
		
		/// <summary>
		/// TDGroupUpgradesTable.SetGroupToTypes converts this to a GroupUpgradeType, and that
		/// converted value is the key for one cow's upgrades by type.
		/// </summary>
		string m_UpgradeName;
		
		/// <summary>
		/// TDGroupUpgradesTable.InitGroups groups rows by this value.
		/// </summary>
		EInt m_CowID = 0;
		
		EFloat m_InitPirce = 0;
		
		EFloat m_UpPrice = 0;
		
		EFloat m_InitData = 0;
		
		EFloat m_UpData = 0;
		
		EInt m_LvlLimit = 0;
		
		EInt m_Pow = 0;
		
		EFloat m_Decrease1 = 0;
		
		EInt m_LvLimit1 = 0;
		
		EFloat m_Decrease2 = 0;
		
		EInt m_LvLimit2 = 0;
		
		EFloat m_Decrease3 = 0;
		
		EInt m_LvLimit3 = 0;
		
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
		public string upgradeName
		{
			get
			{
				return m_UpgradeName;
			}
		}
		public int cowID
		{
			get
			{
				return (int)m_CowID;
			}
		}
		public float initPirce
		{
			get
			{
				return (float)m_InitPirce;
			}
		}
		public float upPrice
		{
			get
			{
				return (float)m_UpPrice;
			}
		}
		public float initData
		{
			get
			{
				return (float)m_InitData;
			}
		}
		public float upData
		{
			get
			{
				return (float)m_UpData;
			}
		}
		public int lvlLimit
		{
			get
			{
				return (int)m_LvlLimit;
			}
		}
		public int pow
		{
			get
			{
				return (int)m_Pow;
			}
		}
		public float decrease1
		{
			get
			{
				return (float)m_Decrease1;
			}
		}
		public int lvLimit1
		{
			get
			{
				return (int)m_LvLimit1;
			}
		}
		public float decrease2
		{
			get
			{
				return (float)m_Decrease2;
			}
		}
		public int lvLimit2
		{
			get
			{
				return (int)m_LvLimit2;
			}
		}
		public float decrease3
		{
			get
			{
				return (float)m_Decrease3;
			}
		}
		public int lvLimit3
		{
			get
			{
				return (int)m_LvLimit3;
			}
		}
		
		public void ReadRow(DataStreamReader dataR, int[] filedIndex)
		{
			int subIndex = 0;
			while (true)
			{
				// A return of -1 ends the row; any other value is used as an index into
				// filedIndex.
				subIndex = dataR.MoreFieldOnRow();
				if (subIndex == -1)
				{
					break;
				}
				// The case numbers are the values in GetFieldHeadIndex. For example, an entry of 8
				// reads an int into m_Pow, and an entry of 9 reads a float into m_Decrease1.
				switch (filedIndex[subIndex])
				{
				case 0:
					{
					    m_Id = dataR.ReadInt();
					    break;
					}
				case 1:
					{
					    m_UpgradeName = dataR.ReadString();
					    break;
					}
				case 2:
					{
					    m_CowID = dataR.ReadInt();
					    break;
					}
				case 3:
					{
					    m_InitPirce = dataR.ReadFloat();
					    break;
					}
				case 4:
					{
					    m_UpPrice = dataR.ReadFloat();
					    break;
					}
				case 5:
					{
					    m_InitData = dataR.ReadFloat();
					    break;
					}
				case 6:
					{
					    m_UpData = dataR.ReadFloat();
					    break;
					}
				case 7:
					{
					    m_LvlLimit = dataR.ReadInt();
					    break;
					}
				case 8:
					{
					    m_Pow = dataR.ReadInt();
					    break;
					}
				case 9:
					{
					    m_Decrease1 = dataR.ReadFloat();
					    break;
					}
				case 10:
					{
					    m_LvLimit1 = dataR.ReadInt();
					    break;
					}
				case 11:
					{
					    m_Decrease2 = dataR.ReadFloat();
					    break;
					}
				case 12:
					{
					    m_LvLimit2 = dataR.ReadInt();
					    break;
					}
				case 13:
					{
					    m_Decrease3 = dataR.ReadFloat();
					    break;
					}
				case 14:
					{
					    m_LvLimit3 = dataR.ReadInt();
					    break;
					}
				default:
					break;
				}
			}
		}
		
		public static Dictionary<string, int> GetFieldHeadIndex()
		{
			// Keys are used exactly as spelled here, "InitPirce" included. Adding a column means
			// adding a key here and a case with the same number in ReadRow.
			Dictionary<string, int> result = new Dictionary<string, int>(15);
			result.Add("Id", 0);
			result.Add("UpgradeName", 1);
			result.Add("CowID", 2);
			result.Add("InitPirce", 3);
			result.Add("UpPrice", 4);
			result.Add("InitData", 5);
			result.Add("UpData", 6);
			result.Add("LvlLimit", 7);
			result.Add("Pow", 8);
			result.Add("Decrease1", 9);
			result.Add("LvLimit1", 10);
			result.Add("Decrease2", 11);
			result.Add("LvLimit2", 12);
			result.Add("Decrease3", 13);
			result.Add("LvLimit3", 14);
			return result;
		}
	}
}
