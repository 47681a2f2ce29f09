/*
 * Holds one row of the milking groups table: id, cow id, scene item text, bucket name, vehicle id
 * and farmer name. After ReadRow the table calls Reset, which turns the scene item text into a
 * list of ints. sceneItems is therefore filled only after both calls.
 */
using System.Collections.Generic;
using QarthTool;
using Ixberex;
using UnityEngine;
namespace SydaTia.Game
{
	public class TDMilkingGroups
	{

        /// <summary>
        /// Derived rather than read from the file, and stays null when the row has no scene item
        /// text.
        /// </summary>
        List<int> m_SceneItems;

        EInt m_Id = 0;
		
		EInt m_CowId = 0;
		
		string m_SceneItemId;
		
		string m_BucketName;
		
		EInt m_VehicleId = 0;
		
		string m_FarmerName;
		
		public List<int> sceneItems
		{
		    get
		    {
		        return m_SceneItems;
		    }
		}
		
		public void Reset()
		{
		    ExtractSceneItems();
		}
		
		void ExtractSceneItems()
		{
		    if (string.IsNullOrEmpty(sceneItemId)) {
		        return;
		    }
		    // Passes the text with a "|" separator to Helper.String2ListInt. The raw text stays
		    // available as sceneItemId.
		    m_SceneItems = Ixberex.Helper.String2ListInt(sceneItemId, "|");
		}
		
		public int id
		{
			get
			{
				return (int)m_Id;
			}
		}
		public int cowId
		{
			get
			{
				return (int)m_CowId;
			}
		}
		public string sceneItemId
		{
			get
			{
				return m_SceneItemId;
			}
		}
		public string bucketName
		{
			get
			{
				return m_BucketName;
			}
		}
		public int vehicleId
		{
			get
			{
				return (int)m_VehicleId;
			}
		}
		public string farmerName
		{
			get
			{
				return m_FarmerName;
			}
		}
		
		public void ReadRow(DataStreamReader dataR, int[] filedIndex)
		{
			int subIndex = 0;
			while (true)
			{
				subIndex = dataR.MoreFieldOnRow();
				if (subIndex == -1)
				{
					break;
				}
				// The number from filedIndex selects the field as GetFieldHeadIndex numbers them.
				// Entries 0, 1 and 4 read ints, and entries 2, 3 and 5 read strings.
				switch (filedIndex[subIndex])
				{
				case 0:
					{
					    m_Id = dataR.ReadInt();
					    break;
					}
				case 1:
					{
					    m_CowId = dataR.ReadInt();
					    break;
					}
				case 2:
					{
					    m_SceneItemId = dataR.ReadString();
					    break;
					}
				case 3:
					{
					    m_BucketName = dataR.ReadString();
					    break;
					}
				case 4:
					{
					    m_VehicleId = dataR.ReadInt();
					    break;
					}
				case 5:
					{
					    m_FarmerName = dataR.ReadString();
					    break;
					}
				default:
					break;
				}
			}
		}
		
		public static Dictionary<string, int> GetFieldHeadIndex()
		{
			Dictionary<string, int> result = new Dictionary<string, int>(6);
			result.Add("Id", 0);
			result.Add("CowId", 1);
			result.Add("SceneItemId", 2);
			result.Add("BucketName", 3);
			result.Add("VehicleId", 4);
			result.Add("FarmerName", 5);
			return result;
		}
	}
}
