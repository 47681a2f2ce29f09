/*
 * Loads the skin table into TDSkin rows keyed by id and groups them under a key of cow id, statue,
 * equip type and level. InitSkin builds that grouping from the parsed list, so it must run after
 * Parse and again after Reload. GetSkinMsg fetches one group. getSkinMsgAll gathers the head,
 * body, tail and foot groups that match a cow's current upgrade levels in the farm data.
 */
using System.Collections.Generic;
using System.Linq;
using Ixberex;

namespace SydaTia.Game
{
	/// <summary>
	/// One row of the skin table, filled by ReadRow. Reset does nothing for this type.
	/// </summary>
	public class TDSkin
	{
        public int id
        {
            get { return m_Id; }
        }

        public int cowId
        {
            get { return m_CowId; }
        }

        public string statue
        {
            get { return m_Statue; }
        }

        public string slot
        {
            get { return m_Slot; }
        }

        public string attachment
        {
            get { return m_Attachment; }
        }

        public int level
        {
            get { return m_Level; }
        }

        public string equipType
        {
            get { return m_EquipType; }
        }
        
        public string skinName
        {
            get { return m_SkinName; }
        }
		
		/// <summary>
		/// Int fields stay 0 and strings stay null when their column is missing from the file.
		/// </summary>
		private EInt m_Id = 0;  private EInt m_CowId = 0;  private string m_Statue;  private string m_Slot;  private string m_Attachment;  private EInt m_Level = 0;  private string m_EquipType;  private string m_SkinName;
		
		public void Reset()
		{
			
		}

        //NOTICE:  filedIndex = ts.indexOf(t.header);
		public void ReadRow (DataStreamReader dataR, int[] filedIndex)
		{
			int field = 0;
			while ((field = dataR.MoreFieldOnRow())>=0)
			{
			    // Column numbers from MoreFieldOnRow are mapped through filedIndex to the codes
			    // from GetFieldHeadIndex. Codes with no case fall to default and read nothing.
			    switch (filedIndex[field])
                {
                    case 0:
				        m_Id = dataR.ReadInt();
				        break;
	                case 1:
				        m_CowId = dataR.ReadInt();
				        break;
	                case 2:
				        m_Statue = dataR.ReadString();
				        break;
	                case 3:
				        m_Slot = dataR.ReadString();
				        break;
	                case 4:
				        m_Attachment = dataR.ReadString();
				        break;
	                case 5:
				        m_Level = dataR.ReadInt();
				        break;
	                case 6:
				        m_EquipType = dataR.ReadString();
				        break;
	                case 7:
				        m_SkinName = dataR.ReadString();
				        break;
                    default:
                        break; 
				}
			}
		}
		
		/// <summary>
		/// Keys must match the file's header names exactly, and the codes must match ReadRow's
		/// cases.
		/// </summary>
		public static Dictionary<string, int> GetFieldHeadIndex()
		{
			Dictionary<string, int> dict = new Dictionary<string, int>(8);
			dict.Add("Id", 0);
			dict.Add("CowId", 1);
			dict.Add("Statue", 2);
			dict.Add("Slot", 3);
			dict.Add("Attachment", 4);
			dict.Add("Level", 5);
			dict.Add("EquipType", 6);
			dict.Add("SkinName", 7);
			return dict;
		}
	}
	
	public static class TDSkinTable
	{
		#region Members
		private static TDTableMetaData m_MetaData =
			new TDTableMetaData(Parse, "skin");
		private static Dictionary<int, TDSkin> m_DataCache = new Dictionary<int, TDSkin>();
		private static List<TDSkin> m_DataList = new List<TDSkin>();
        private static Dictionary<string, List<TDSkin>> skinList;

        #endregion

        private static void CompleteRowAdd(TDSkin tdData)
        {

        }

        /// <summary>
        /// Rows with the same key are appended to one list in file order. The list created before
        /// the check is kept only for the first row of a key.
        /// </summary>
        public static void InitSkin()
        {
            skinList = new Dictionary<string, List<TDSkin>>();
            foreach (TDSkin skin in m_DataList)
            {
                List<TDSkin> skinDatas = new List<TDSkin>();
                string key = GetKeyString(skin);
                if (!skinList.ContainsKey(key))
                {
                    skinDatas.Add(skin);
                    skinList.Add(key, skinDatas);
                }
                else
                {
                    skinDatas = skinList[key];
                    skinDatas.Add(skin);
                }
            }
        }

        private static string GetKeyString(TDSkin tdSkin)
        {
            // The equip type is converted to GroupUpgradeType and written by its enum name. A row
            // with cowId 3, statue "idle", level 2 and an equipType that converts to Ep_Head gets
            // "3|idle|Ep_Head|2".
            return string.Format("{0}|{1}|{2}|{3}", tdSkin.cowId.ToString(), tdSkin.statue, UnityExtensions.GetStringEnum<GroupUpgradeType>(tdSkin.equipType).ToString(), tdSkin.level.ToString());
        }

        /// <summary>
        /// type must be a GroupUpgradeType name, because keys store the converted enum name, not
        /// the raw equipType. Returns the cached list itself, or null when nothing matches, and
        /// needs InitSkin first.
        /// </summary>
        public static List<TDSkin> GetSkinMsg(int cowId, string statue, string type, int level)
        {
            string key = string.Format("{0}|{1}|{2}|{3}", cowId.ToString(), statue, type, level.ToString());
            return skinList.ContainsKey(key) ? skinList[key] : null;
        }

        public static List<TDSkin> getSkinMsgAll(int cowId, string statue)
        {
            // For each part it reads the cow's current upgrade level and asks for skins at exactly
            // that level.
            List<TDSkin> headSkin = GetSkinMsg(cowId, statue, GroupUpgradeType.Ep_Head.ToString(), DataClassHandler<GameData>.data.farmData.GetGroupUpgradeLvl(GroupUpgradeType.Ep_Head, cowId));
            List<TDSkin> bodySkin = GetSkinMsg(cowId, statue, GroupUpgradeType.Ep_Body.ToString(), DataClassHandler<GameData>.data.farmData.GetGroupUpgradeLvl(GroupUpgradeType.Ep_Body, cowId));
            List<TDSkin> tailSkin = GetSkinMsg(cowId, statue, GroupUpgradeType.Ep_Tail.ToString(), DataClassHandler<GameData>.data.farmData.GetGroupUpgradeLvl(GroupUpgradeType.Ep_Tail, cowId));
            List<TDSkin> footSkin = GetSkinMsg(cowId, statue, GroupUpgradeType.Ep_Foot.ToString(), DataClassHandler<GameData>.data.farmData.GetGroupUpgradeLvl(GroupUpgradeType.Ep_Foot, cowId));
            // Concat plus ToList builds new lists, so the result never shares storage with the
            // cached groups. It is ordered head, body, tail, foot, and it is empty rather than
            // null when no part matches.
            List<TDSkin> finalSkinData = new List<TDSkin>();
            if (headSkin != null)
            {
                finalSkinData = finalSkinData.Concat(headSkin).ToList();
            }
            if(bodySkin != null)
            {
                finalSkinData = finalSkinData.Concat(bodySkin).ToList();
            }
            if(tailSkin != null)
            {
                finalSkinData = finalSkinData.Concat(tailSkin).ToList();
            }
            if(footSkin != null)
            {
                finalSkinData = finalSkinData.Concat(footSkin).ToList();
            }
            return finalSkinData;
        }


		public static TDTableMetaData metaData
		{
			get { return m_MetaData; }
		}
		
		public static void Parse(byte[] fileData)
		{
			m_DataCache.Clear();
			m_DataList.Clear();
			
			DataStreamReader file = new DataStreamReader(fileData);
			int rowCount = file.GetRowCount();
			int[] index = file.GetFieldIndex(TDSkin.GetFieldHeadIndex());
			
			for (int i = 0; i < rowCount; ++i)
			{
				TDSkin memberInstance = new TDSkin();
				memberInstance.ReadRow(file, index);
				OnAddRow(memberInstance);
				// 解析完成后的重置方法
				memberInstance.Reset();
				CompleteRowAdd(memberInstance);
			}
			
			Ixberex.Log.i(string.Format("Parse Success TDSkin"));
		}
		
		/// <summary>
		/// A duplicate id is logged and skipped. The first row with that id stays, and count
		/// reflects unique ids.
		/// </summary>
		private static void OnAddRow(TDSkin memberInstance)
		{
			int member_id = memberInstance.id;
			if (m_DataCache.ContainsKey(member_id))
			{
				Ixberex.Log.e(string.Format("Invaild,  TDSkinTable Id already exists {0}", member_id));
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
		
		public static List<TDSkin> dataList
		{
			get { return m_DataList; }
		}
		
		/// <summary>
		/// Logs a warning and returns null for an unknown id.
		/// </summary>
		public static TDSkin GetData(int key)
		{
			if (m_DataCache.ContainsKey(key))
			{
				return m_DataCache[key];
			}
			Ixberex.Log.w(string.Format("Can't find key {0} in TDSkin", key));
			return null;
		}
	}
}
