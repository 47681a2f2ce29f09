/*
 * Row of the achievement-type table: ReadRow fills id and process from a data stream, and
 * achievements can be grouped under the type.
 */
using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
public class TDAchievementType
{
	private List<TDAchievement> m_Achievements = null;
	
	public void Reset()
    {
		// Dropping the list makes the next AddAchievements start a new one, at groupIndex 0.
		m_Achievements = null;
    }

    public void AddAchievements(TDAchievement data)
    {
	    if (m_Achievements == null)
	    {
		    m_Achievements = new List<TDAchievement>();
	    }
	    // groupIndex is the achievement's position within this type; e.g. the third one added gets
	    // 2.
	    data.groupIndex = m_Achievements.Count;
	    m_Achievements.Add(data);
    }

    public List<TDAchievement> GetAchievements()
    {
	    // Null until the first achievement is added.
	    return m_Achievements;
    }
    
	private EInt m_Id = 0;
	public int id
	{
		get
		{
			return m_Id;
		}
	}
	
	private string m_Process;
	public string process
	{
		get
		{
			return m_Process;
		}
	}
	
	public void ReadRow(DataStreamReader dataR, int[] filedIndex)
	{
		int fieldId = 0;
		
		// filedIndex maps the stream's column number to the case numbers from GetFieldHeadIndex,
		// and unmapped columns are ignored here.
		while((fieldId = dataR.MoreFieldOnRow()) != -1)
		{
			switch(filedIndex[fieldId])
			{
			case 0 :
				m_Id = dataR.ReadInt();
				break;
			case 1 :
				m_Process = dataR.ReadString();
				break;
			default:
				break;
			}
		}
	}
	public static Dictionary<string,int> GetFieldHeadIndex()
	{
		Dictionary<string,int> result = new Dictionary<string,int>(2);
		result.Add("Id" , 0);
		result.Add("Process" , 1);		
		return result;
	}
}
}
