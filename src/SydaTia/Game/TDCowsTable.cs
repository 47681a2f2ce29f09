/*
 * Loads the cow table from a byte array into memory and serves lookups by numeric id and by cow
 * name. Parse clears and refills an id cache and a list in file order, and drops any row whose id
 * is already cached. InitCows then builds the name map from that list. That map is a separate
 * snapshot, so InitCows must run after Parse and again after every Reload before name lookups see
 * new rows.
 */
using System.Collections.Generic;
using Ixberex;
using UnityEngine;
namespace SydaTia.Game
{
	public static class TDCowsTable
	{
		/// <summary>
		/// Filled only by InitCows and null until then, so calling GetCowConf first throws on this
		/// field.
		/// </summary>
		static Dictionary<string, TDCows> m_DictCows;

		static void CompleteRowAdd(TDCows tdData)
		{
		}
		
		public static void InitCows()
		{
		    m_DictCows = new Dictionary<string, TDCows>();
		    m_DataList.ForEach(p =>
		            {
		                // When two rows share a cow name, the first in list order wins and later
		                // ones are skipped without a log.
		                if (!m_DictCows.ContainsKey(p.cowName))
		                {
		                    m_DictCows.Add(p.cowName, p);
		                }
		            });
		}
		
		public static TDCows GetCowConf(string name)
		{
		    // Unlike GetData, a miss here returns null without logging a warning.
		    return m_DictCows.ContainsKey(name) ? m_DictCows[name] : null;
		}
		
		public static TDTableMetaData metaData
		{
			get
			{
				return m_MetaData;
			}
		}

		static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "cows");

		static Dictionary<int, TDCows> m_DataCache = new Dictionary<int, TDCows>();
		static List<TDCows> m_DataList = new List<TDCows>();
		
		public static void Parse(byte[] fileData)
		{
			// Both collections are emptied first, so a parse replaces earlier data rather than
			// merging with it.
			m_DataCache.Clear();
			m_DataList.Clear();
			
			DataStreamReader reader = new DataStreamReader(fileData);
			
			int rowCount = reader.GetRowCount();
			
			int []filedIndex = reader.GetFieldIndex(TDCows.GetFieldHeadIndex());
			
			for (int i = 0; i < rowCount; ++i)
			{
				TDCows memberInstance = new TDCows();
				
				memberInstance.ReadRow(reader, filedIndex);
				
				OnAddRow(memberInstance);
				
				//Important!!Don't forget to reset
				memberInstance.Reset();
				
				CompleteRowAdd(memberInstance);
			}
			Ixberex.Log.i(string.Format("Parse Success TDCows"));
		}

		static void OnAddRow(TDCows memberInstance)
		{
			int key = memberInstance.id;
			if(m_DataCache.ContainsKey(key))
			{
				Ixberex.Log.e(string.Format("Invaild,  TDCowsTable Id already exists {0}",key));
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
    	public static List<TDCows> dataList
    	{
    		get
    		{
    			return m_DataList;
    		}
    	}
    	
		public static TDCows GetData(int key)
		{
			if (m_DataCache.ContainsKey(key))
			{
				return m_DataCache[key];
			}
			Ixberex.Log.w(string.Format("Can't find key {0} in TDCows",key));
			return null;
		}
    
	}
}
