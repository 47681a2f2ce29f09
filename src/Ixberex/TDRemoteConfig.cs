/*
 * Holds one Id/Value row of a table, using the same row-reading scheme as TDAppConfig. The
 * column-to-slot map comes from GetFieldHeadIndex, and ReadRow calls MoreFieldOnRow repeatedly to
 * walk the row's fields.
 */
using System.Collections.Generic;
namespace Ixberex
{
    public class TDRemoteConfig
    {

        string m_Id;
        string m_Value;
        public TDRemoteConfig()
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
            while( true )
            {
                lastFieldIndex = dataR.MoreFieldOnRow();
                if( lastFieldIndex == -1 )
                    break;
                // filedIndex must have an entry for every column position the reader can return.
                // That entry is the slot, 0 or 1, that the column fills.
                switch( filedIndex[lastFieldIndex] )
                {
                case 0: //Id
                    m_Id = dataR.ReadString();
                    break;
                case 1: //Value
                    m_Value = dataR.ReadString();
                    break;
                default:
                    break;
                }
            }
        }

        public static Dictionary<string, int> GetFieldHeadIndex()
        {
            // Header names map to the same slots the switch in ReadRow uses. Changing a number
            // here means changing the matching case there.
            Dictionary<string, int> temp = new Dictionary<string, int>(2);
            temp.Add("Id", 0);
            temp.Add("Value", 1);
            return temp;
        }
    }
}
