/*
 * Loads the milking events table into a cache keyed by id and a list in file order. Each Parse
 * replaces both, and Reload only calls Parse. A row whose id is already cached is logged as an
 * error and dropped, so the first row with that id is kept. GetData logs a warning and returns
 * null for an unknown id.
 */
using System.Collections.Generic;
using Ixberex;
using UnityEngine;
namespace SydaTia.Game
{
	public static class TDMilkingEventsTable
	{
		static void CompleteRowAdd(TDMilkingEvents tdData)
		{
		}
		public static TDTableMetaData metaData
		{
			get
			{
				return m_MetaData;
			}
		}

		static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "milkingEvents");

		/// <summary>
		/// Holds only the first row for each id. count reads from here, and it equals
		/// m_DataList.Count because OnAddRow adds to both or to neither.
		/// </summary>
		static Dictionary<int, TDMilkingEvents> m_DataCache = new Dictionary<int, TDMilkingEvents>();
		static List<TDMilkingEvents> m_DataList = new List<TDMilkingEvents>();
		
		public static void Parse(byte[] fileData)
		{
			m_DataCache.Clear();
			m_DataList.Clear();
			
			DataStreamReader reader = new DataStreamReader(fileData);
			
			int rowCount = reader.GetRowCount();
			
			int []filedIndex = reader.GetFieldIndex(TDMilkingEvents.GetFieldHeadIndex());
			
			for (int i = 0; i < rowCount; ++i)
			{
				TDMilkingEvents memberInstance = new TDMilkingEvents();
				
				memberInstance.ReadRow(reader, filedIndex);
				
				OnAddRow(memberInstance);
				
				//Important!!Don't forget to reset
				memberInstance.Reset();
				
				// Called for every parsed row after Reset, rejected duplicates included; its body
				// is empty.
				CompleteRowAdd(memberInstance);
			}
			Ixberex.Log.i(string.Format("Parse Success TDMilkingEvents"));
		}

		static void OnAddRow(TDMilkingEvents memberInstance)
		{
			int key = memberInstance.id;
			if(m_DataCache.ContainsKey(key))
			{
				Ixberex.Log.e(string.Format("Invaild,  TDMilkingEventsTable Id already exists {0}",key));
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
    	public static List<TDMilkingEvents> dataList
    	{
    		get
    		{
    			return m_DataList;
    		}
    	}
    	
		public static TDMilkingEvents GetData(int key)
		{
			if (m_DataCache.ContainsKey(key))
			{
				return m_DataCache[key];
			}
			Ixberex.Log.w(string.Format("Can't find key {0} in TDMilkingEvents",key));
			return null;
		}
	}
}
