/*
 * Loads the milking groups table into a cache keyed by id and a list in file order, and replaces
 * both on each Parse or Reload. A row whose id is already cached is logged as an error and left
 * out, so the first row with that id stays. GetData returns null with a warning when an id is
 * unknown.
 */
using System.Collections.Generic;
using Ixberex;
using UnityEngine;
namespace SydaTia.Game
{
	public static class TDMilkingGroupsTable
	{
		static void CompleteRowAdd(TDMilkingGroups tdData)
		{
		}
		public static TDTableMetaData metaData
		{
			get
			{
				return m_MetaData;
			}
		}

		static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "milkingGroups");

		/// <summary>
		/// count reads this cache. It matches m_DataList.Count because OnAddRow adds each accepted
		/// row to both.
		/// </summary>
		static Dictionary<int, TDMilkingGroups> m_DataCache = new Dictionary<int, TDMilkingGroups>();
		static List<TDMilkingGroups> m_DataList = new List<TDMilkingGroups>();
		
		public static void Parse(byte[] fileData)
		{
			m_DataCache.Clear();
			m_DataList.Clear();
			
			DataStreamReader reader = new DataStreamReader(fileData);
			
			int rowCount = reader.GetRowCount();
			
			int []filedIndex = reader.GetFieldIndex(TDMilkingGroups.GetFieldHeadIndex());
			
			for (int i = 0; i < rowCount; ++i)
			{
				TDMilkingGroups memberInstance = new TDMilkingGroups();
				
				memberInstance.ReadRow(reader, filedIndex);
				
				// OnAddRow stores this same object, so the sceneItems list that Reset builds next
				// is visible through GetData and dataList.
				OnAddRow(memberInstance);
				
				//Important!!Don't forget to reset
				memberInstance.Reset();
				
				CompleteRowAdd(memberInstance);
			}
			Ixberex.Log.i(string.Format("Parse Success TDMilkingGroups"));
		}

		static void OnAddRow(TDMilkingGroups memberInstance)
		{
			int key = memberInstance.id;
			if(m_DataCache.ContainsKey(key))
			{
				Ixberex.Log.e(string.Format("Invaild,  TDMilkingGroupsTable Id already exists {0}",key));
			}
			else
			{
				m_DataCache.Add(key, memberInstance);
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
    	public static List<TDMilkingGroups> dataList
    	{
    		get
    		{
    			return m_DataList;
    		}
    	}
    	
		public static TDMilkingGroups GetData(int key)
		{
			if (m_DataCache.ContainsKey(key))
			{
				return m_DataCache[key];
			}
			Ixberex.Log.w(string.Format("Can't find key {0} in TDMilkingGroups",key));
			return null;
		}
	}
}
