/*
 * Static store for the cows animation table. Parse, registered through the metadata under
 * "cowsAnim", rebuilds from raw bytes a dictionary keyed by id and a list in file order. Each row
 * is read, added if its id is new, and then reset. GetData looks up a row by id.
 */
using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
public static class TDCowsAnimTable
{
	private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse,"cowsAnim");
	/// <summary>
	/// 元数据信息定义，每个表对应一个数据类型，每个对应的类型参见TDTabelMetaData定义
	/// </summary>
	public static TDTableMetaData metaData
	{
		get
		{
			return m_MetaData;
		}
	}
	
	private static Dictionary<int,TDCowsAnim> m_DataCache = new Dictionary<int,TDCowsAnim>();
	private static List<TDCowsAnim> m_DataList = new List<TDCowsAnim>();
	public static void Parse(byte[] fileData)
	{
		// Clearing first makes Parse and Reload replace the previous contents instead of merging
		// with them.
		m_DataCache.Clear();
		m_DataList.Clear();
		
		DataStreamReader dataStreamReader = new DataStreamReader(fileData);
		
		int rowCount = dataStreamReader.GetRowCount();
		// The field index is built once from the header map and shared by every row.
		int[] filedIndex = dataStreamReader.GetFieldIndex(TDCowsAnim.GetFieldHeadIndex());
		for(int iRow = 0; iRow < rowCount; iRow++)
		{
			TDCowsAnim memberInstance = new TDCowsAnim();
			memberInstance.ReadRow(dataStreamReader, filedIndex);
			OnAddRow(memberInstance);
			memberInstance.Reset();
			CompleteRowAdd(memberInstance);
		}
		
		Log.i(string.Format("Parse Success TDCowsAnim"));
	}
				
	static void OnAddRow(TDCowsAnim memberInstance)
	{
		int key = memberInstance.id;
		// A duplicate id is logged and the row is kept out of both the dictionary and the list, so
		// the first row with that id wins.
		if(m_DataCache.ContainsKey(key))
		{
			Log.e(string.Format("Invaild,  TDCowsAnimTable Id already exists {0}",key));
		}
		else
		{
			m_DataCache.Add(key,memberInstance);
			m_DataList.Add(memberInstance);
		}
	}

	static void CompleteRowAdd(TDCowsAnim tdData)
	{
	}
	
	
	public static void Reload(byte[] fileData)
	{
	    Parse(fileData);
	}
	
	public static int count
	{
		get
		{
			// Counts unique ids, which equals dataList's length because both are filled together.
			return m_DataCache.Count;
		}
	}
	
	
	public static List<TDCowsAnim> dataList
	{
		get
		{
			return m_DataList;
		}
	}
	
	/// <summary>
	/// 根据key获取一条数据，如果key不存在返回null
	/// </summary>key
	/// <returns></returns>
	public static TDCowsAnim GetData(int key)
	{
		if(m_DataCache.ContainsKey(key))
		{
			return m_DataCache[key];
		}
		Log.w(string.Format("Can't find key {0} in TDCowsAnim",key));
		// A missing key logs a warning and returns null, so callers must check the result.
		return null;
	}		
}
}
