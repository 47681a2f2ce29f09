/*
 * Stores one Id/Value row of a data table. ReadRow reads the row's fields from a DataStreamReader,
 * and the int map it receives gives the field slot for each column. The names and slots in that
 * map come from GetFieldHeadIndex.
 */
using System.Collections.Generic;
namespace Ixberex
{
    public class TDAppConfig
    {

        string m_Id;
        string m_Value;
        public TDAppConfig()
        {
        }
        public void Reset()
        {
        }

        public string id
        {
            get { return m_Id; }
        }

        public string value
        {
            get { return m_Value; }
        }
        public void ReadRow(DataStreamReader dataR, int[] filedIndex)
        {
            int lastFieldIndex = -1;
            // Runs until MoreFieldOnRow returns -1. Each returned column position goes through
            // filedIndex to a slot, so the columns can come in any order.
            while( true )
            {
                lastFieldIndex = dataR.MoreFieldOnRow();
                if( lastFieldIndex == -1 )
                    break;
                switch( filedIndex[lastFieldIndex] )
                {
                case 0: //Id
                    m_Id = dataR.ReadString();
                    break;
                case 1: //Value
                    m_Value = dataR.ReadString();
                    break;
                // Columns that map to any other slot leave both fields unchanged.
                default:
                    break;
                }
            }
        }

        public static Dictionary<string, int> GetFieldHeadIndex()
        {
            // Each number here is a slot that ReadRow switches on. For example, the "Value" header
            // maps to 1, so case 1 fills m_Value.
            Dictionary<string, int> temp = new Dictionary<string, int>(2);
            temp.Add("Id", 0);
            temp.Add("Value", 1);
            return temp;
        }
    }
}
