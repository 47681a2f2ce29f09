/*
 * Loads the upgradeItems table into TDUpgradeItems rows. Each row carries an id, button id, group
 * id, key name, handler, button-updater name and icon. Parse replaces the whole table and keeps
 * the first row for any repeated id. Rows are found by id through GetData, or by key name through
 * a linear scan.
 */
using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
	/// <summary>
	/// One table row, with every field set by ReadRow. Reset does nothing here.
	/// </summary>
	public class TDUpgradeItems
	{
        public int id
        {
            get { return m_Id; }
        }

        public int btnId
        {
            get { return m_BtnId; }
        }

        public int groupId
        {
            get { return m_GroupId; }
        }
        
        public string keyName
        {
            get { return m_KeyName; }
        }
        
        public string handler
        {
            get { return m_Handler; }
        }
        
        public string buttonUpdater
        {
            get { return m_ButtonUpdater; }
        }

        public string icon
        {
            get { return m_Icon; }
        }

        /// <summary>
        /// Ints default to 0 and strings to null when their column is absent.
        /// </summary>
        private EInt	m_Id = 0;
        private EInt	m_BtnId = 0;
        private EInt	m_GroupId = 0;
        private string	m_KeyName;
        private string	m_Handler;
        private string	m_ButtonUpdater;
        private string  m_Icon;

        public void Reset()
        {

        }

        //NOTICE:  filedIndex = ts.indexOf(t.header);
		public void ReadRow (DataStreamReader dataR, int[] filedIndex)
		{
			int field = 0;
			while ((field = dataR.MoreFieldOnRow())>=0)
			{
				// filedIndex maps each column number from MoreFieldOnRow to a code from
				// GetFieldHeadIndex. Codes without a case read nothing.
				switch (filedIndex[field])
				{
					case 0:
					m_Id = dataR.ReadInt();
					break;
					case 1:
					m_BtnId = dataR.ReadInt();
					break;
					case 2:
					m_GroupId = dataR.ReadInt();
					break;
					case 3:
					m_KeyName = dataR.ReadString();
					break;
					case 4:
					m_Handler = dataR.ReadString();
					break;
					case 5:
					m_ButtonUpdater = dataR.ReadString();
					break;
                    case 6:
                    m_Icon = dataR.ReadString();
                    break;
                    default:
					break; 
				}
			}
		}
		
		public static Dictionary<string, int> GetFieldHeadIndex()
		{
			// The capacity of 7 matches the seven columns, and each code here needs a matching
			// ReadRow case.
			Dictionary<string, int> dict = new Dictionary<string, int>(7);
			dict.Add("Id", 0);
			dict.Add("BtnId", 1);
			dict.Add("GroupId", 2);
			dict.Add("KeyName", 3);
			dict.Add("Handler", 4);
			dict.Add("ButtonUpdater", 5);
			dict.Add("Icon", 6);
			return dict;
		}
	}

	public static class TDUpgradeItemsTable
	{
		private static TDTableMetaData m_MetaData = 
			new TDTableMetaData(Parse, "upgradeItems");
		
		private static Dictionary<int, TDUpgradeItems> m_DataCache = new Dictionary<int, TDUpgradeItems>();
		private static List<TDUpgradeItems> m_DataList = new List<TDUpgradeItems>();

        private static void CompleteRowAdd(TDUpgradeItems tdData)
        {

        }

        /// <summary>
        /// Scans rows in file order and returns the first whole row whose keyName equals the
        /// argument, using an ordinal, case-sensitive comparison. Returns null if nothing matches.
        /// Cost grows with table size because there is no name index.
        /// </summary>
        public static TDUpgradeItems GetIconName(string keyName)
        {
            foreach (TDUpgradeItems data in m_DataList)
            {
                if (data.keyName.Equals(keyName))
                {
                    return data;
                }
            }
            return null;
        }

        public static TDTableMetaData metaData
		{
			get { return m_MetaData; }
		}
		
		public static void Parse(byte[] fileData)
		{
			// Clearing both collections first makes Parse, and so Reload, a full replacement
			// rather than a merge.
			m_DataCache.Clear();
			m_DataList.Clear();
			
			DataStreamReader file = new DataStreamReader (fileData);
			int rowCount = file.GetRowCount();
			int[] index = file.GetFieldIndex(TDUpgradeItems.GetFieldHeadIndex());
			
			for (int i = 0; i < rowCount; ++i)
			{
				TDUpgradeItems memberInstance = new TDUpgradeItems();
				memberInstance.ReadRow(file, index);
				// A rejected duplicate still goes through Reset and CompleteRowAdd, but never
				// reaches the cache or the list.
				OnAddRow(memberInstance);
				// 解析完成后的重置方法
				memberInstance.Reset();
				CompleteRowAdd(memberInstance);
			}
			
			Ixberex.Log.i(string.Format("Parse Success TDUpgradeItems"));
		}
		
		private static void OnAddRow(TDUpgradeItems memberInstance)
		{
			int member_id = memberInstance.id;
			if (m_DataCache.ContainsKey(member_id))
			{
				Ixberex.Log.e(string.Format("Invaild,  TDUpgradeItemsTable Id already exists {0}", member_id));
				return;
			}
			
			m_DataCache.Add(member_id, memberInstance);
			m_DataList.Add(memberInstance);
		}
		
		public static void Reload(byte[] fileData)
		{
			Parse(fileData);
		}
		
		/// <summary>
		/// Counts cached ids, which equals the list length because both are filled together.
		/// </summary>
		public static int count
		{
			get { return m_DataCache.Count; }
		}
		
		public static List<TDUpgradeItems> dataList
		{
			get { return m_DataList; }
		}
		
		/// <summary>
		/// Logs a warning and returns null for an unknown id.
		/// </summary>
		public static TDUpgradeItems GetData(int key)
		{
			if (m_DataCache.ContainsKey(key))
			{
				return m_DataCache[key];
			}
			Ixberex.Log.w(string.Format("Can't find key {0} in TDUpgradeItems", key));
			return null;
		}

	}
}
