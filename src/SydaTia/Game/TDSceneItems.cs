/*
 * Loads the sceneItems table into TDSceneItems rows keyed by id, then builds lookups by item name
 * and by group. Parse reads every row and rejects duplicate ids. For each row it converts the
 * position string to a Vector3 and the attribute string to a GroupUpgradeType. InitSceneItems must
 * run after Parse, and again after Reload, because the name and group lookups are built only
 * there.
 */
using System.Collections.Generic;
using UnityEngine;
using Ixberex;

namespace SydaTia.Game
{
	/// <summary>
	/// One row of the scene items table. ReadRow sets the raw fields and Reset sets the derived
	/// ones.
	/// </summary>
	public class TDSceneItems
	{
		public Vector3 PosVec { get { return m_VecPos; }}
		public GroupUpgradeType ItemAttrType { get { return m_ItemAttrType; }}

		private EInt	m_Id = 0;
		private EInt	m_GroupId = 0;
		private string	m_ItemName;
		private string	m_ItemAttr;
		private string	m_ItemAttrDesc;
		private EInt	m_AttrNum = 0;
		private string	m_ItemPos;
		private Vector3 m_VecPos;
		private GroupUpgradeType m_ItemAttrType;

		/// <summary>
		/// Must follow ReadRow, since both steps read the raw strings it filled in.
		/// </summary>
		public void Reset()
		{
			ExtractPosition();
			ConvertAttr();
		}

		private void ExtractPosition()
		{
			// An empty or missing position leaves PosVec at Vector3.zero.
			if (string.IsNullOrEmpty(itemPos))
			{
				return;
			}

			m_VecPos = Helper.String2Vector3(itemPos, '|');
		}

		private void ConvertAttr()
		{
			m_ItemAttrType = UnityExtensions.GetStringEnum<GroupUpgradeType>(itemAttr);
		}

		public int id
		{
			get { return m_Id; }
		}

		public int groupId
		{
			get { return m_GroupId; }
		}

		public string itemName
		{
			get { return m_ItemName; }
		}

		public string itemAttr
		{
			get { return m_ItemAttr; }
		}

		public string itemAttrDesc
		{
			get { return m_ItemAttrDesc; }
		}

		public int attrNum
		{
			get { return m_AttrNum; }
		}

		public string itemPos
		{
			get { return m_ItemPos; }
		}
		
		public void ReadRow (DataStreamReader dataR, int[] filedIndex)
		{
			// MoreFieldOnRow yields column numbers until it returns a negative. filedIndex maps
			// each column to a code from GetFieldHeadIndex, and a code with no case reads nothing
			// here.
			int field = 0;
			while ((field = dataR.MoreFieldOnRow())>=0)
			{
				switch (filedIndex[field])
				{
					case 0:
					m_Id = dataR.ReadInt();
					break;
					case 1:
					m_GroupId = dataR.ReadInt();
					break;
					case 2:
					m_ItemName = dataR.ReadString();
					break;
					case 3:
					m_ItemAttr = dataR.ReadString();
					break;
					case 4:
					m_ItemAttrDesc = dataR.ReadString();
					break;
					case 5:
					m_AttrNum = dataR.ReadInt();
					break;
					case 6:
					m_ItemPos = dataR.ReadString();
					break;
				}
			}
		}
		
		/// <summary>
		/// Keys must match the file's header names, and the codes must match ReadRow's cases.
		/// </summary>
		public static Dictionary<string, int> GetFieldHeadIndex()
		{
			Dictionary<string, int> dict = new Dictionary<string, int>(7);
			dict.Add("Id", 0);
			dict.Add("GroupId", 1);
			dict.Add("ItemName", 2);
			dict.Add("ItemAttr", 3);
			dict.Add("ItemAttrDesc", 4);
			dict.Add("AttrNum", 5);
			dict.Add("ItemPos", 6);
			return dict;
		}
	}

	public static class TDSceneItemsTable
	{
		private static TDTableMetaData m_MetaData = 
			new TDTableMetaData(Parse, "sceneItems");
		
		private static Dictionary<int, TDSceneItems> m_DataCache = new Dictionary<int, TDSceneItems>();
		private static List<TDSceneItems> m_DataList = new List<TDSceneItems>();

		private static Dictionary<string, TDSceneItems> m_DictSceneItems;
		private static Dictionary<int, Dictionary<int, TDSceneItems>> m_GroupedSceneItems;

		private static void CompleteRowAdd(TDSceneItems tdData)
		{

		}

		/// <summary>
		/// For item names the first row in file order wins. Grouping by id cannot collide because
		/// m_DataList holds only unique ids.
		/// </summary>
		public static void InitSceneItems()
		{
			m_DictSceneItems = new Dictionary<string, TDSceneItems>();
			m_GroupedSceneItems = new Dictionary<int, Dictionary<int, TDSceneItems>>();

			m_DataList.ForEach(p =>
			{
				if (!m_DictSceneItems.ContainsKey(p.itemName))
				{
					m_DictSceneItems.Add(p.itemName, p);
				}

				if (m_GroupedSceneItems.ContainsKey(p.groupId))
				{
					m_GroupedSceneItems[p.groupId].Add(p.id, p);
				}
				else
				{
					Dictionary<int, TDSceneItems> dict = new Dictionary<int, TDSceneItems>();
					dict.Add(p.id, p);
					m_GroupedSceneItems.Add(p.groupId, dict);
				}
			});
		}

		public static TDSceneItems GetSceneItemConf(string name)
		{
			// Needs InitSceneItems first, since m_DictSceneItems is null until then. Returns null
			// for an unknown name without logging.
			return m_DictSceneItems.ContainsKey(name) ? m_DictSceneItems[name] : null;
		}

		// 通过分组取出器件的值
		public static Dictionary<int, TDSceneItems> GetSceneItemsByGroup(int groupId)
		{
			// Returns the shared inner dictionary keyed by item id, so a caller's changes alter
			// the cached lookup.
			return m_GroupedSceneItems.ContainsKey(groupId) ? m_GroupedSceneItems[groupId] : null;
		}

		public static TDTableMetaData metaData
		{
			get { return m_MetaData; }
		}
		
		public static void Parse(byte[] fileData)
		{
			// Clearing first makes each Parse a full replacement rather than a merge.
			m_DataCache.Clear();
			m_DataList.Clear();
			
			DataStreamReader file = new DataStreamReader (fileData);
			int rowCount = file.GetRowCount();
			int[] index = file.GetFieldIndex(TDSceneItems.GetFieldHeadIndex());
			
			for (int i = 0; i < rowCount; ++i)
			{
				TDSceneItems memberInstance = new TDSceneItems();
				memberInstance.ReadRow(file, index);
				// OnAddRow may reject a duplicate id, but Reset and CompleteRowAdd still run on
				// that instance.
				OnAddRow(memberInstance);
				// 解析完成后的重置方法
				memberInstance.Reset();
				CompleteRowAdd(memberInstance);
			}
			
			Ixberex.Log.i(string.Format("Parse Success TDSceneItems"));
		}
		
		private static void OnAddRow(TDSceneItems memberInstance)
		{
			int member_id = memberInstance.id;
			if (m_DataCache.ContainsKey(member_id))
			{
				Ixberex.Log.e(string.Format("Invaild,  TDSceneItemsTable Id already exists {0}", member_id));
				return;
			}
			
			m_DataCache.Add(member_id, memberInstance);
			m_DataList.Add(memberInstance);
		}
		
		public static void Reload(byte[] fileData)
		{
			Parse(fileData);
		}
		
		public static int count
		{
			get { return m_DataCache.Count; }
		}
		
		public static List<TDSceneItems> dataList
		{
			get { return m_DataList; }
		}
		
		/// <summary>
		/// Logs a warning and returns null for an unknown id.
		/// </summary>
		public static TDSceneItems GetData(int key)
		{
			if (m_DataCache.ContainsKey(key))
			{
				return m_DataCache[key];
			}
			Ixberex.Log.w(string.Format("Can't find key {0} in TDSceneItems", key));
			return null;
		}
	}
}
