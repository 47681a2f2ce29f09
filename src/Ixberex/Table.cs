/*
 * Loads the game's data tables from tab-separated text files and serves their values. Each table
 * exposes a TDTableMetaData that pairs its file name with a parse callback, and TableMgr reads
 * Tables/NAME.txt for each entry and hands the bytes to that callback. DataStreamReader splits the
 * text into a header and rows and walks the cells one at a time. TDKeyValueTable uses it to fill
 * an Id-to-Value map, which the static table classes wrap, so no value exists until its table has
 * been read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

namespace Ixberex
{
    public class TDTableMetaData
    {
        private Action<byte[]> m_OnParse;
        private string m_TableName;

        public TDTableMetaData(Action<byte[]> onParse, string tableName)
        {
            m_OnParse = onParse;
            m_TableName = tableName;
        }

        public Action<byte[]> onParse
        {
            get { return m_OnParse; }
        }

        public string tableName
        {
            get { return m_TableName; }
        }
    }

    public static class TableConfig
    {
        /// <summary>
        /// These arrays must be assigned before PreReadAll's enumerator runs; a null array throws
        /// when ReadAll's loop starts.
        /// </summary>
        public static TDTableMetaData[] preLoadTableArray;
        public static TDTableMetaData[] delayLoadTableArray;
    }

    /// <summary>
    /// Reads Resources/Tables/NAME.txt for each table, one a frame, and hands the bytes to its parse.
    /// </summary>
    public class TableMgr : TSingleton<TableMgr>
    {
        public IEnumerator PreReadAll(Action onFinish)
        {
            // Because ReadAll is an iterator, nothing is read until the returned enumerator is
            // stepped, for example by a Unity coroutine.
            return ReadAll(TableConfig.preLoadTableArray, onFinish);
        }

        public IEnumerator ReadAll(TDTableMetaData[] tables, Action onFinish)
        {
            foreach (var table in tables)
            {
                string file = Path.Combine(Resources.root, "Tables", table.tableName + ".txt");
                if (!File.Exists(file))
                {
                    Log.e("Table not found: " + table.tableName);
                }
                else
                {
                    table.onParse(File.ReadAllBytes(file));
                }
                // Yields after each table, whether found or not, so a coroutine spreads the reads
                // one per frame and a missing file only logs before moving on.
                yield return null;
            }
            if (onFinish != null)
            {
                onFinish();
            }
        }
    }

    /// <summary>
    /// Tab-separated table text: the first row names the fields, then one row a line.
    /// </summary>
    public class DataStreamReader
    {
        private string[] m_Header;
        private List<string[]> m_Rows = new List<string[]>();
        private int m_Row;
        private int m_Col;
        private string m_Cell;

        public DataStreamReader(byte[] data)
        {
            // Decodes UTF-8, strips a byte order mark and carriage returns, then splits the text
            // into lines. The first line is the header even when it is empty, and blank or
            // whitespace-only rows are skipped.
            string[] lines = Encoding.UTF8.GetString(data).TrimStart('\uFEFF').Replace("\r", "").Split('\n');
            m_Header = lines[0].Split('\t');
            for (int i = 1; i < lines.Length; i++)
            {
                if (lines[i].Trim().Length > 0)
                {
                    m_Rows.Add(lines[i].Split('\t'));
                }
            }
        }

        public int GetRowCount()
        {
            return m_Rows.Count;
        }

        /// <summary>
        /// Maps each column to the id its header has in headIndex, -1 for an unknown header.
        /// </summary>
        public int[] GetFieldIndex(Dictionary<string, int> headIndex)
        {
            int[] result = new int[m_Header.Length];
            for (int i = 0; i < m_Header.Length; i++)
            {
                int id;
                // Header names are trimmed before the lookup. The result is read by column, so
                // result[2] is the field id of the third column.
                result[i] = headIndex.TryGetValue(m_Header[i].Trim(), out id) ? id : -1;
            }
            return result;
        }

        /// <summary>
        /// Returns the next column of the current row, or -1 at the row's end (and moves to the next row).
        /// </summary>
        public int MoreFieldOnRow()
        {
            // Call this repeatedly: for a three-column header, a row yields 0, 1, 2, then -1,
            // which also moves to the next row. Cells past the row's own length read as empty, and
            // extra cells past the header are never reached.
            if (m_Row < m_Rows.Count && m_Col < m_Header.Length)
            {
                string[] row = m_Rows[m_Row];
                m_Cell = m_Col < row.Length ? row[m_Col] : string.Empty;
                return m_Col++;
            }
            m_Row++;
            m_Col = 0;
            return -1;
        }

        public string ReadString()
        {
            // The two characters backslash and n in a cell become a newline.
            return m_Cell.Replace("\\n", "\n");
        }

        public int ReadInt()
        {
            int v;
            // A cell that is not an integer is read as a float and truncated, so "2.7" gives 2 and
            // plain text gives 0.
            return int.TryParse(m_Cell, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : (int)ReadFloat();
        }

        public float ReadFloat()
        {
            float v;
            // Parsing uses the invariant culture, so the decimal mark is '.', and anything
            // unparsable gives 0.
            return float.TryParse(m_Cell, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0f;
        }
    }

    /// <summary>
    /// A table of Id and Value columns, read through TDAppConfig rows.
    /// </summary>
    public class TDKeyValueTable
    {
        private Dictionary<string, string> m_Values = new Dictionary<string, string>();
        private TDTableMetaData m_MetaData;

        public TDKeyValueTable(string tableName)
        {
            // The meta data's parse callback is this instance's Parse, so TableMgr fills this
            // table directly.
            m_MetaData = new TDTableMetaData(Parse, tableName);
        }

        public TDTableMetaData metaData
        {
            get { return m_MetaData; }
        }

        public Dictionary<string, string> values
        {
            get { return m_Values; }
        }

        public void Parse(byte[] fileData)
        {
            // Clearing first makes a re-read replace the old values; if an Id repeats, its last
            // row's value is kept.
            m_Values.Clear();
            DataStreamReader reader = new DataStreamReader(fileData);
            int[] index = reader.GetFieldIndex(TDAppConfig.GetFieldHeadIndex());
            for (int i = 0; i < reader.GetRowCount(); i++)
            {
                TDAppConfig row = new TDAppConfig();
                row.ReadRow(reader, index);
                m_Values[row.id] = row.value;
            }
            Log.i("Parse Success " + m_MetaData.tableName);
        }

        public string Get(string key)
        {
            string v;
            return m_Values.TryGetValue(key, out v) ? v : null;
        }
    }

    /// <summary>
    /// Constants by ConstType name; InitArrays indexes them by the enum's values.
    /// </summary>
    public static class TDConstTable
    {
        private static TDKeyValueTable m_Table = new TDKeyValueTable("const");
        private static Dictionary<int, string> m_Values = new Dictionary<int, string>();

        public static TDTableMetaData metaData
        {
            get { return m_Table.metaData; }
        }

        public static void InitArrays(Type enumType)
        {
            m_Values.Clear();
            foreach (var pair in m_Table.values)
            {
                // Only rows whose Id is exactly the name of a member of enumType are kept, stored
                // under that member's integer value, so a member with value 3 is later looked up
                // as 3. Run this after the const table is parsed and again after any re-read.
                if (Enum.IsDefined(enumType, pair.Key))
                {
                    m_Values[Convert.ToInt32(Enum.Parse(enumType, pair.Key))] = pair.Value;
                }
            }
        }

        public static string QueryString<T>(T key, string defaultValue) where T : IConvertible
        {
            string v;
            return m_Values.TryGetValue(key.ToInt32(null), out v) ? v : defaultValue;
        }

        public static int QueryInt<T>(T key, int defaultValue) where T : IConvertible
        {
            int v;
            // A missing key reaches TryParse as null, which fails and returns defaultValue, as
            // does text that is not an integer.
            return int.TryParse(QueryString(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
        }

        public static float QueryFloat<T>(T key, float defaultValue) where T : IConvertible
        {
            float v;
            return float.TryParse(QueryString(key, null), NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
        }
    }

    /// <summary>
    /// Strings of the current language, read from language_KEY (default "en").
    /// </summary>
    public static class TDLanguageTable
    {
        private static TDKeyValueTable m_Table = new TDKeyValueTable("language");
        public static string languageKey = "en";

        public static TDTableMetaData metaData
        {
            get { return m_Table.metaData; }
        }

        public static TDTableMetaData GetLanguageMetaData()
        {
            // With languageKey "en", this reads language_en.txt into the same table that metaData
            // uses. A new languageKey affects only meta data made afterwards and read through
            // TableMgr.
            return new TDTableMetaData(Parse, string.Format("{0}_{1}", metaData.tableName, languageKey));
        }

        public static void Parse(byte[] fileData)
        {
            m_Table.Parse(fileData);
        }

        public static string Get(string key)
        {
            // A missing string is shown as its key.
            return m_Table.Get(key) ?? key;
        }
    }

    public class TDPurchase
    {
        public string id;
        public string localPriceString;
    }

    public static class TDPurchaseTable
    {
        private static TDKeyValueTable m_Table = new TDKeyValueTable("purchase");

        public static TDTableMetaData metaData
        {
            get { return m_Table.metaData; }
        }

        public static TDPurchase GetData(string key)
        {
            string price = m_Table.Get(key);
            // The table's Value column is the local price text; an unknown key gives null.
            return price == null ? null : new TDPurchase { id = key, localPriceString = price };
        }
    }

    public static class TDAdConfigTable
    {
        public static TDKeyValueTable table = new TDKeyValueTable("adConfig");

        public static TDTableMetaData metaData
        {
            get { return table.metaData; }
        }
    }

    public static class TDAdPlacementTable
    {
        public static TDKeyValueTable table = new TDKeyValueTable("adPlacement");

        public static TDTableMetaData metaData
        {
            get { return table.metaData; }
        }
    }

    public static class TDSocialAdapterTable
    {
        public static TDKeyValueTable table = new TDKeyValueTable("socialAdapter");

        public static TDTableMetaData metaData
        {
            get { return table.metaData; }
        }
    }

    public static class TDRemoteConfigTable
    {
        public static TDKeyValueTable table = new TDKeyValueTable("remoteConfig");

        public static TDTableMetaData metaData
        {
            get { return table.metaData; }
        }
    }

    public static class TDAppConfigTable
    {
        /// <summary>
        /// When read through TableMgr, this comes from Tables/appConfig.txt, which is separate from
        /// the Config/AppConfig.txt file that the AppConfig singleton reads.
        /// </summary>
        public static TDKeyValueTable table = new TDKeyValueTable("appConfig");

        public static TDTableMetaData metaData
        {
            get { return table.metaData; }
        }
    }
}
