/*
 * Loads the goods table into an id cache and a list in file order, and keeps a separate map keyed
 * by goodId. Parse clears and refills the cache and list. A row whose id is already cached is
 * logged as an error and left out, so the first row with that id stays. InitMapGoodsByName builds
 * the goodId map from the list as a snapshot, so it must run after Parse and again after any
 * Reload.
 */
using System.Collections.Generic;
using Ixberex;
using UnityEngine;
namespace SydaTia.Game
{
	public static class TDGoodsTable
	{
		/// <summary>
		/// Null until InitMapGoodsByName runs, so GetGoodConfByName throws if called before it.
		/// </summary>
		static Dictionary<string, TDGoods> m_GoodsMap;
		static void CompleteRowAdd(TDGoods tdData)
		{
		}
		
		public static void InitMapGoodsByName()
		{
		    m_GoodsMap = new Dictionary<string, TDGoods>();
		    m_DataList.ForEach(p =>
		        {
		            // When two rows share a goodId, the first in list order is kept.
		            if (!m_GoodsMap.ContainsKey(p.goodId))
		            {
		                m_GoodsMap.Add(p.goodId, p);
		            }
		        });
		}
		
		public static TDGoods GetGoodConfByName(string name)
		{
		    return m_GoodsMap.ContainsKey(name) ? m_GoodsMap[name] : null;
		}
		
		public static TDTableMetaData metaData
		{
			get
			{
				return m_MetaData;
			}
		}

		static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "goods");

		static Dictionary<int, TDGoods> m_DataCache = new Dictionary<int, TDGoods>();
		static List<TDGoods> m_DataList = new List<TDGoods>();
		
		public static void Parse(byte[] fileData)
		{
			m_DataCache.Clear();
			m_DataList.Clear();
			
			DataStreamReader reader = new DataStreamReader(fileData);
			
			int rowCount = reader.GetRowCount();
			
			int []filedIndex = reader.GetFieldIndex(TDGoods.GetFieldHeadIndex());
			
			for (int i = 0; i < rowCount; ++i)
			{
				TDGoods memberInstance = new TDGoods();
				
				memberInstance.ReadRow(reader, filedIndex);
				
				// OnAddRow stores this same object, so the numPrice that Reset sets next is
				// visible through the cache and the list. Reset still runs on a rejected
				// duplicate, but that object is not kept anywhere.
				OnAddRow(memberInstance);
				
				//Important!!Don't forget to reset
				memberInstance.Reset();
				
				CompleteRowAdd(memberInstance);
			}
			Ixberex.Log.i(string.Format("Parse Success TDGoods"));
		}

		static void OnAddRow(TDGoods memberInstance)
		{
			int key = memberInstance.id;
			if(m_DataCache.ContainsKey(key))
			{
				Ixberex.Log.e(string.Format("Invaild,  TDGoodsTable Id already exists {0}",key));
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
    	public static List<TDGoods> dataList
    	{
    		get
    		{
    			return m_DataList;
    		}
    	}
    	
		public static TDGoods GetData(int key)
		{
			if (m_DataCache.ContainsKey(key))
			{
				return m_DataCache[key];
			}
			Ixberex.Log.w(string.Format("Can't find key {0} in TDGoods",key));
			return null;
		}
	}
}
