/*
 * Loads the group upgrade table into an id cache and a list in file order. InitGroups builds two
 * views from that list: rows grouped by cowID in list order, and for each cow a map from upgrade
 * type to row. Both views are snapshots built only by InitGroups, so it must run after Parse and
 * again after any Reload. Before its first call, GetUpgrades and GetTypeUpgrades read null fields
 * and throw.
 */
using System.Collections.Generic;
using Ixberex;
using UnityEngine;
namespace SydaTia.Game
{
	public static class TDGroupUpgradesTable
	{
		/// <summary>
		/// Maps a cowID to that cow's rows, in m_DataList order.
		/// </summary>
		static Dictionary<int, List<TDGroupUpgrades>> m_GroupedUpgrades;
		/// <summary>
		/// Maps a cowID to a map from the int value of the GroupUpgradeType parsed from upgradeName
		/// to the row.
		/// </summary>
		static Dictionary<int, Dictionary<int, TDGroupUpgrades>> m_GroupedTypeUpgrades;
		static void CompleteRowAdd(TDGroupUpgrades tdData)
		{
		}
		
		public static void InitGroups()
		{
		    m_GroupedUpgrades = new Dictionary<int, List<TDGroupUpgrades>>();
		    m_DataList.ForEach(p =>
		        {
					if (!m_GroupedUpgrades.ContainsKey(p.cowID))
					{
                        List<TDGroupUpgrades> tempList = new List<TDGroupUpgrades>();
                        tempList.Add(p);
                        m_GroupedUpgrades.Add(p.cowID, tempList);
					}
					else
					{
                        m_GroupedUpgrades[p.cowID].Add(p);
					}
		        });
		
		    SetGroupToTypes();
		}
		
		static void SetGroupToTypes()
		{
		    m_GroupedTypeUpgrades = new Dictionary<int, Dictionary<int, TDGroupUpgrades>>();
		
		    foreach (int id in m_GroupedUpgrades.Keys)
		    {
		        m_GroupedUpgrades[id].ForEach(p => {
		            int typeId = (int)p.upgradeName.GetStringEnum<GroupUpgradeType>();
		            // There are three cases. If the cow's map exists and the type is new, the row
		            // is added. If the cow's map is missing, it is created with this row. If both
		            // already exist, the row is ignored, so the first row of each type wins. For
		            // example, cow 3 with rows A (type X), B (type Y) and C (type X) gets the list
		            // [A, B, C] but the type map {X: A, Y: B}.
		            if (m_GroupedTypeUpgrades.ContainsKey(id) && !m_GroupedTypeUpgrades[id].ContainsKey(typeId)) {
                        m_GroupedTypeUpgrades[id].Add(typeId, p);
                    }
		            else if (!m_GroupedTypeUpgrades.ContainsKey(id)) {
                        Dictionary<int, TDGroupUpgrades> tempDict = new Dictionary<int, TDGroupUpgrades>();
                        tempDict.Add(typeId, p);
                        m_GroupedTypeUpgrades.Add(id, tempDict);
                    }
		        });
		    }
		}
		
		public static List<TDGroupUpgrades> GetUpgrades(int id)
		{
		    // Returns the stored list itself, so a caller that changes it changes the grouping. An
		    // unknown cow id gives null without a log.
		    return m_GroupedUpgrades.ContainsKey(id) ? m_GroupedUpgrades[id] : null;
		}
		
		public static Dictionary<int, TDGroupUpgrades> GetTypeUpgrades(int id)
		{
		    return m_GroupedTypeUpgrades.ContainsKey(id) ? m_GroupedTypeUpgrades[id] : null;
		}
		
		public static TDTableMetaData metaData
		{
			get
			{
				return m_MetaData;
			}
		}

		static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "groupUpgrades");

		static Dictionary<int, TDGroupUpgrades> m_DataCache = new Dictionary<int, TDGroupUpgrades>();
		static List<TDGroupUpgrades> m_DataList = new List<TDGroupUpgrades>();
		
		public static void Parse(byte[] fileData)
		{
			m_DataCache.Clear();
			m_DataList.Clear();
			
			DataStreamReader reader = new DataStreamReader(fileData);
			
			int rowCount = reader.GetRowCount();
			
			int []filedIndex = reader.GetFieldIndex(TDGroupUpgrades.GetFieldHeadIndex());
			
			for (int i = 0; i < rowCount; ++i)
			{
				TDGroupUpgrades memberInstance = new TDGroupUpgrades();
				
				memberInstance.ReadRow(reader, filedIndex);
				
				OnAddRow(memberInstance);
				
				//Important!!Don't forget to reset
				memberInstance.Reset();
				
				CompleteRowAdd(memberInstance);
			}
			Ixberex.Log.i(string.Format("Parse Success TDGroupUpgrades"));
		}

		static void OnAddRow(TDGroupUpgrades memberInstance)
		{
			int key = memberInstance.id;
			if(m_DataCache.ContainsKey(key))
			{
				Ixberex.Log.e(string.Format("Invaild,  TDGroupUpgradesTable Id already exists {0}",key));
			}
			else
			{
				m_DataCache.Add(key, memberInstance);
				// Only rows that pass the duplicate check enter m_DataList, so neither grouping
				// ever contains a dropped duplicate.
				m_DataList.Add(memberInstance);
			}
		}

		public static void Reload(byte[] fileData)
		{
			Parse(fileData);
		}
		
		public static int count
		{
			get
			{
				return m_DataCache.Count;
			}
		}
		
		/// <summary>
    	/// 不要修改返回的list, 只读
    	/// </summary>
    	public static List<TDGroupUpgrades> dataList
    	{
    		get
    		{
    			return m_DataList;
    		}
    	}
    	
		public static TDGroupUpgrades GetData(int key)
		{
			if (m_DataCache.ContainsKey(key))
			{
				return m_DataCache[key];
			}
			Ixberex.Log.w(string.Format("Can't find key {0} in TDGroupUpgrades",key));
			return null;
		}
	}
}
