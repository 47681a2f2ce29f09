/*
 * Loads the vehicles table into TDVehicles rows holding an id, a name and a position string. After
 * each row is read, its position is turned into a Vector3. Parse clears the table, reads every row
 * and keeps the first row for a repeated id. GetData serves lookups by id.
 */
using System.Collections.Generic;
using UnityEngine;
using Ixberex;

namespace SydaTia.Game
{
	/// <summary>
	/// PosVec is valid only after Reset has run, which Parse does right after ReadRow.
	/// </summary>
	public class TDVehicles
	{
		public Vector3 PosVec { get { return m_VecPos; }}

		private EInt m_Id = 0;
		private string	m_VehicleName;
		private string	m_Position;
		private Vector3 m_VecPos;
		
		public TDVehicles()
		{
		}

        public void Reset()
		{
			ExtractPosition();
		}

		private void ExtractPosition()
		{
			// An empty or missing position leaves PosVec at Vector3.zero. Otherwise
			// Helper.String2Vector3 converts it with '|' as the separator.
			if (string.IsNullOrEmpty(position))
			{
				return;
			}

			m_VecPos = Helper.String2Vector3(position, '|');
		}
		
		public int id
		{
			get { return (int)m_Id; }
		}

        public string vehicleName
		{
			get { return m_VehicleName; }
		}

        public string position
        {
            get { return m_Position; }
        }
		
		public void ReadRow (DataStreamReader dataR, int[] filedIndex)
		{
			int field = 0;
			while ((field = dataR.MoreFieldOnRow())>=0)
			{
				// Columns are mapped through filedIndex to codes from GetFieldHeadIndex. Codes
				// other than 0 to 2 read nothing.
				switch (filedIndex[field])
				{
					case 0:
					m_Id = dataR.ReadInt();
					break;
                    case 1:
                    m_VehicleName = dataR.ReadString();
                    break;
                    case 2:
                    m_Position = dataR.ReadString();
                    break;
                    default:
					break; 
				}
			}   
		}
		
		public static Dictionary<string, int> GetFieldHeadIndex()
		{
			// Header names must match the file exactly, and the codes must match ReadRow's cases.
			Dictionary<string, int> dict = new Dictionary<string, int>(3);
			dict.Add("Id", 0);
			dict.Add("VehicleName", 1);
			dict.Add("Position", 2);
            return dict;
		}
	}

	public static class TDVehiclesTable
	{
		private static TDTableMetaData m_MetaData =
			new TDTableMetaData(Parse, "vehicles");	
		private static Dictionary<int, TDVehicles> m_DataCache = new Dictionary<int, TDVehicles>();
		private static List<TDVehicles> m_DataList = new List<TDVehicles>();

        private static void CompleteRowAdd(TDVehicles tdData)
        {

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
			int[] index = file.GetFieldIndex(TDVehicles.GetFieldHeadIndex());
			
			for (int i = 0; i < rowCount; ++i)
			{
				// Each row gets a fresh instance, so rows never share state.
				TDVehicles memberInstance = new TDVehicles();
				memberInstance.ReadRow(file, index);
				OnAddRow(memberInstance);
				// 解析完成后的重置方法
				memberInstance.Reset();
				CompleteRowAdd(memberInstance);
			}
			
			Ixberex.Log.i(string.Format("Parse Success TDVehicles"));
		}

        
		
		private static void OnAddRow(TDVehicles memberInstance)
		{
			// The first row with a given id wins. Later duplicates are logged as errors and
			// dropped.
			int member_id = memberInstance.id;
			if (m_DataCache.ContainsKey(member_id))
			{
				Ixberex.Log.e(string.Format("Invaild,  TDVehiclesTable Id already exists {0}", member_id));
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
		
		public static List<TDVehicles> dataList
		{
			get { return m_DataList; }
		}
		
		/// <summary>
		/// Logs a warning and returns null when the id is absent.
		/// </summary>
		public static TDVehicles GetData(int key)
		{
			if (m_DataCache.ContainsKey(key))
			{
				return m_DataCache[key];
			}
			Ixberex.Log.w(string.Format("Can't find key {0} in TDVehicles", key));
			return null;
		}
	}
}
