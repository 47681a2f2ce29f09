/*
 * Row of the cows animation table: an id and eleven string columns, read by ReadRow through the
 * header map in GetFieldHeadIndex. The click, burst and dry milk groups each have enter, loop and
 * exit columns, alongside a tick milk and an empty column.
 */
using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
public class TDCowsAnim
{
																	
	/// <summary>
	/// Nothing is derived after reading, unlike TDCows, but the table still calls this after each
	/// row.
	/// </summary>
	public void Reset()
    {
    }
    

    
	/// <summary>
	/// Key for TDCowsAnimTable; a later row with the same id is rejected there.
	/// </summary>
	private EInt m_Id = 0;
	public int id
	{
		get
		{
			return m_Id;
		}
	}
	
	
private string m_TickMilk;
public string tickMilk
{
    get
    {
	    return m_TickMilk;
    }
}
	
	
private string m_ClickMilk_Enter;
public string clickMilk_Enter
{
    get
    {
	    return m_ClickMilk_Enter;
    }
}
	
	
private string m_ClickMilk_Loop;
public string clickMilk_Loop
{
    get
    {
	    return m_ClickMilk_Loop;
    }
}
	
	
private string m_ClickMilk_Exit;
public string clickMilk_Exit
{
    get
    {
	    return m_ClickMilk_Exit;
    }
}
	
	
private string m_BurstMilk_Enter;
public string burstMilk_Enter
{
    get
    {
	    return m_BurstMilk_Enter;
    }
}
	
	
private string m_BurstMilk_Loop;
public string burstMilk_Loop
{
    get
    {
	    return m_BurstMilk_Loop;
    }
}
	
	
private string m_BurstMilk_Exit;
public string burstMilk_Exit
{
    get
    {
	    return m_BurstMilk_Exit;
    }
}
	
	
private string m_DryMilk_Enter;
public string dryMilk_Enter
{
    get
    {
	    return m_DryMilk_Enter;
    }
}
	
	
private string m_DryMilk_Loop;
public string dryMilk_Loop
{
    get
    {
	    return m_DryMilk_Loop;
    }
}
	
	
private string m_DryMilk_Exit;
public string dryMilk_Exit
{
    get
    {
	    return m_DryMilk_Exit;
    }
}
	
	
private string m_Empty;
public string empty
{
    get
    {
	    return m_Empty;
    }
}
		
	/// <summary>
	/// Reads fields until MoreFieldOnRow returns -1. A column missing from the file leaves its
	/// field null and id at 0.
	/// </summary>
	public void ReadRow(DataStreamReader dataR, int[] filedIndex)
	{
		int fieldId = 0;
		
		while((fieldId = dataR.MoreFieldOnRow()) != -1)
		{
			switch(filedIndex[fieldId])
			{
			case 0 :
				m_Id = dataR.ReadInt();
				break;
case 1 :
	m_TickMilk = dataR.ReadString();
	break;
case 2 :
	m_ClickMilk_Enter = dataR.ReadString();
	break;
case 3 :
	m_ClickMilk_Loop = dataR.ReadString();
	break;
case 4 :
	m_ClickMilk_Exit = dataR.ReadString();
	break;
case 5 :
	m_BurstMilk_Enter = dataR.ReadString();
	break;
case 6 :
	m_BurstMilk_Loop = dataR.ReadString();
	break;
case 7 :
	m_BurstMilk_Exit = dataR.ReadString();
	break;
case 8 :
	m_DryMilk_Enter = dataR.ReadString();
	break;
case 9 :
	m_DryMilk_Loop = dataR.ReadString();
	break;
case 10 :
	m_DryMilk_Exit = dataR.ReadString();
	break;
case 11 :
	m_Empty = dataR.ReadString();
	break;
			default:
				break;
			}
		}
	}
	/// <summary>
	/// The numbers here must match the ReadRow cases; e.g. header "DryMilk_Loop" maps to 9, which
	/// ReadRow stores in m_DryMilk_Loop. The capacity of 12 equals the column count.
	/// </summary>
	public static Dictionary<string,int> GetFieldHeadIndex()
	{
		Dictionary<string,int> result = new Dictionary<string,int>(12);
		result.Add("Id" , 0);
		result.Add("TickMilk" , 1);
		result.Add("ClickMilk_Enter" , 2);
		result.Add("ClickMilk_Loop" , 3);
		result.Add("ClickMilk_Exit" , 4);
		result.Add("BurstMilk_Enter" , 5);
		result.Add("BurstMilk_Loop" , 6);
		result.Add("BurstMilk_Exit" , 7);
		result.Add("DryMilk_Enter" , 8);
		result.Add("DryMilk_Loop" , 9);
		result.Add("DryMilk_Exit" , 10);
		result.Add("Empty" , 11);		
		return result;
	}
}
}
