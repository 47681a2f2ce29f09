/*
 * Row of the cows table. ReadRow fills the raw columns through the header map, and Reset then
 * parses the position and emotion position strings into vectors and splits the face icon string
 * into an array. Reset reads the raw fields, so it has to run after ReadRow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Ixberex;

namespace SydaTia.Game
{
public class TDCows
{
    /// <summary>
    /// Stays zero when the position column is empty or missing, because ExtractPosition returns
    /// early.
    /// </summary>
    private Vector3 m_VecPos = Vector3.zero;
    public Vector3 PosVec
    {
	    get
	    {
		    return m_VecPos;
	    }
    }
    
    private Vector3 m_EmotionVecPos = Vector3.zero;

    public Vector3 EmotionPosVec
    {
	    get
	    {
		    return m_EmotionVecPos;
	    }
    }

    /// <summary>
    /// Null while FaceIcon is empty; otherwise one entry per '|'-separated item, e.g. "a|b|c" gives
    /// three entries.
    /// </summary>
    private string[] m_CowFaceToggle;
    public string[] cowFaceToggle
    {
	    get
	    {
		    return m_CowFaceToggle;
	    }
    }
	/// <summary>
	/// Each extract step leaves its earlier value untouched when its source string is empty, so
	/// calling Reset again on a row with an empty column keeps the old parsed value.
	/// </summary>
	public void Reset()
    {
	    ExtractPosition();
	    ExtractEmotionPosition();
	    ExtractFace();
    }

    private void ExtractPosition()
    {
	    if (string.IsNullOrEmpty(position))
	    {
		    return;
	    }
	    m_VecPos = Helper.String2Vector3(position, '|');
    }
    
    private void ExtractEmotionPosition()
    {
	    if (string.IsNullOrEmpty(emotionPosition))
	    {
		    return;
	    }
	    m_EmotionVecPos = Helper.String2Vector3(emotionPosition, '|');
    }

    private void ExtractFace()
    {
	    if (string.IsNullOrEmpty(faceIcon))
	    {
		    return;
	    }

	    m_CowFaceToggle = faceIcon.Split('|');
    }

	private EInt m_Id = 0;
	public int id
	{
		get
		{
			return m_Id;
		}
	}
	
	private string m_CowName;
	public string cowName
	{
		get
		{
			return m_CowName;
		}
	}
	
	private string m_CowSideName;
	public string cowSideName
	{
		get
		{
			return m_CowSideName;
		}
	}
	
	private string m_CowMilkName;
	public string cowMilkName
	{
		get
		{
			return m_CowMilkName;
		}
	}
	
	private string m_Position;
	public string position
	{
		get
		{
			return m_Position;
		}
	}
	
	private string m_EmotionPosition;
	public string emotionPosition
	{
		get
		{
			return m_EmotionPosition;
		}
	}
	
	private string m_FaceIcon;
	public string faceIcon
	{
		get
		{
			return m_FaceIcon;
		}
	}
	
	private string m_CowStar;
	public string cowStar
	{
		get
		{
			return m_CowStar;
		}
	}
	
	/// <summary>
	/// Reads fields until MoreFieldOnRow returns -1. filedIndex turns the stream's column number
	/// into the case values set in GetFieldHeadIndex, and columns with no case are not read here. A
	/// column absent from the file leaves its field null and id at 0.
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
				m_CowName = dataR.ReadString();
				break;
			case 2 :
				m_CowSideName = dataR.ReadString();
				break;
			case 3 :
				m_CowMilkName = dataR.ReadString();
				break;
			case 4 :
				m_Position = dataR.ReadString();
				break;
			case 5 :
				m_EmotionPosition = dataR.ReadString();
				break;
			case 6 :
				m_FaceIcon = dataR.ReadString();
				break;
			case 7 :
				m_CowStar = dataR.ReadString();
				break;
			default:
				break;
			}
		}
	}
	/// <summary>
	/// Maps header names to the numbers ReadRow switches on. Adding a column means adding it both
	/// here and as a ReadRow case with the same number.
	/// </summary>
	public static Dictionary<string,int> GetFieldHeadIndex()
	{
		Dictionary<string,int> result = new Dictionary<string,int>(8);
		result.Add("Id" , 0);
		result.Add("CowName" , 1);
		result.Add("CowSideName" , 2);
		result.Add("CowMilkName" , 3);
		result.Add("Position" , 4);
		result.Add("EmotionPosition" , 5);
		result.Add("FaceIcon" , 6);
		result.Add("CowStar" , 7);		
		return result;
	}
}
}
