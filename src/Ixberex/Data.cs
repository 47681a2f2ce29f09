/*
 * Keeps game data in one JSON file per data class under Application.persistentDataPath. Data
 * objects mark themselves dirty through an attached DataDirtyRecorder; DataClassHandler<T> holds
 * the single loaded T, writes it when forced or dirty, and can autosave every real-time second and
 * on pause and quit through Timer and EventSystem. EInt and EFloat are stored as plain JSON
 * numbers by EIntConverter, and BigInteger wraps System.Numerics.BigInteger.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace Ixberex
{
    public class DataDirtyRecorder
    {
        private bool m_IsDirty;

        public bool isDirty
        {
            get { return m_IsDirty; }
        }

        public void SetDirty()
        {
            m_IsDirty = true;
        }

        public void ResetDirty()
        {
            m_IsDirty = false;
        }
    }

    public class DataDirtyHandler
    {
        /// <summary>
        /// Without a recorder SetDataDirty does nothing and IsDataDirty is false, so Save(false)
        /// never writes that object; only Save(true) does.
        /// </summary>
        protected DataDirtyRecorder m_Recorder;

        public void SetDirtyRecorder(DataDirtyRecorder recorder)
        {
            m_Recorder = recorder;
        }

        public void SetDataDirty()
        {
            if (m_Recorder != null)
            {
                m_Recorder.SetDirty();
            }
        }

        public void ResetDataDirty()
        {
            if (m_Recorder != null)
            {
                m_Recorder.ResetDirty();
            }
        }

        public bool IsDataDirty()
        {
            return m_Recorder != null && m_Recorder.isDirty;
        }
    }

    public abstract class IDataClass : DataDirtyHandler
    {
        public virtual void InitWithEmptyData() { }

        public virtual void OnDataLoadFinish() { }
    }

    /// <summary>
    /// Holds the one data object of type T: Load reads it from a JSON file under
    /// persistentDataPath (or starts it empty), Save writes it, autosave writes dirty data.
    /// </summary>
    public class DataClassHandler<T> where T : IDataClass, new()
    {
        /// <summary>
        /// Static fields are per closed generic type, so each data class T has its own instance and
        /// autosave timer.
        /// </summary>
        protected static T m_Data;
        private static int m_AutoSaveTimer;

        public static T data
        {
            get { return m_Data; }
        }

        private static string fileName
        {
            get { return Path.Combine(Application.persistentDataPath, typeof(T).Name + ".json"); }
        }

        public static void Load()
        {
            // Cleared first so a missing or unreadable file never leaves the previous object in
            // place.
            m_Data = null;
            if (File.Exists(fileName))
            {
                try
                {
                    // A file holding the JSON literal null also yields null and is treated like a
                    // missing file.
                    m_Data = JsonConvert.DeserializeObject<T>(File.ReadAllText(fileName));
                }
                catch (Exception e)
                {
                    Log.e("Load data failed: " + e.Message);
                }
            }
            // Load attaches no recorder to either the fresh or the read object, so dirty tracking
            // needs one set afterwards, which OnDataLoadFinish can do.
            if (m_Data == null)
            {
                m_Data = new T();
                m_Data.InitWithEmptyData();
            }
            m_Data.OnDataLoadFinish();
        }

        /// <summary>
        /// Writes the data when forced or when it is dirty, then clears the dirty mark.
        /// </summary>
        public static void Save(bool force = false)
        {
            if (m_Data == null || (!force && !m_Data.IsDataDirty()))
            {
                return;
            }
            File.WriteAllText(fileName, JsonConvert.SerializeObject(m_Data, Formatting.Indented));
            // The mark is cleared only after the write returns; if WriteAllText throws, the data
            // stays dirty.
            m_Data.ResetDataDirty();
        }

        /// <summary>
        /// Saves dirty data every second, and when the application pauses or quits.
        /// </summary>
        public static void EnableAutoSave()
        {
            // The pause and quit hooks are added on the first call only; later calls just replace
            // the timer, so the hooks are never doubled.
            if (m_AutoSaveTimer > 0)
            {
                TMonoSingleton<Timer>.S.Cancel(m_AutoSaveTimer);
            }
            else
            {
                TSingleton<EventSystem>.S.Register(EngineEventID.OnApplicationPauseChange, (key, args) =>
                {
                    // Saves when the application goes into pause, not when it resumes.
                    if ((bool)args[0]) Save(false);
                });
                Application.quitting += () => Save(false);
            }
            // Real time keeps this running when Time.timeScale is 0; repeat -1 never ends, and
            // each tick writes only dirty data.
            m_AutoSaveTimer = TMonoSingleton<Timer>.S.Post2Really(count => Save(false), 1f, -1);
        }
    }

    class EIntConverter : JsonConverter
    {
        public override bool CanConvert(Type t) { return t == typeof(EInt) || t == typeof(EFloat); }

        public override object ReadJson(JsonReader reader, Type t, object existing, JsonSerializer s)
        {
            // A JSON null reads as 0. Going through double accepts integer and float tokens; an
            // int target truncates, so 3.7 reads as 3.
            double v = Convert.ToDouble(reader.Value ?? 0);
            return t == typeof(EInt) ? (object)(EInt)(int)v : (EFloat)(float)v;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer s)
        {
            // Values are written as bare numbers, so a file holds 5 rather than an object with a
            // field.
            if (value is EInt i) writer.WriteValue((int)i);
            else writer.WriteValue((float)(EFloat)value);
        }
    }

    [JsonConverter(typeof(EIntConverter))]
    public struct EInt
    {
        private int m_Value;

        public static implicit operator int(EInt v) { return v.m_Value; }
        public static implicit operator EInt(int v) { return new EInt { m_Value = v }; }

        public override string ToString() { return m_Value.ToString(); }
    }

    [JsonConverter(typeof(EIntConverter))]
    public struct EFloat
    {
        private float m_Value;

        public static implicit operator float(EFloat v) { return v.m_Value; }
        public static implicit operator EFloat(float v) { return new EFloat { m_Value = v }; }

        public override string ToString() { return m_Value.ToString(); }
    }

    public class BigInteger : IComparable
    {
        private System.Numerics.BigInteger m_Value;

        public BigInteger(string value)
        {
            // Null or empty text gives zero; other text must be a decimal integer or Parse throws
            // FormatException.
            m_Value = string.IsNullOrEmpty(value) ? System.Numerics.BigInteger.Zero : System.Numerics.BigInteger.Parse(value);
        }

        public BigInteger(long value)
        {
            m_Value = value;
        }

        private BigInteger(System.Numerics.BigInteger value)
        {
            m_Value = value;
        }

        public static implicit operator BigInteger(long v) { return new BigInteger(v); }
        /// <summary>
        /// Explicit because it throws OverflowException when the value doesn't fit in a long.
        /// </summary>
        public static explicit operator long(BigInteger v) { return (long)v.m_Value; }

        public static BigInteger operator +(BigInteger a, BigInteger b) { return new BigInteger(a.m_Value + b.m_Value); }
        public static BigInteger operator -(BigInteger a, BigInteger b) { return new BigInteger(a.m_Value - b.m_Value); }
        public static BigInteger operator -(BigInteger a) { return new BigInteger(-a.m_Value); }
        public static BigInteger operator *(BigInteger a, BigInteger b) { return new BigInteger(a.m_Value * b.m_Value); }
        /// <summary>
        /// Rounds toward zero, so -7 / 2 is -3; a zero divisor throws DivideByZeroException.
        /// </summary>
        public static BigInteger operator /(BigInteger a, BigInteger b) { return new BigInteger(a.m_Value / b.m_Value); }
        public static bool operator <(BigInteger a, BigInteger b) { return a.m_Value < b.m_Value; }
        public static bool operator >(BigInteger a, BigInteger b) { return a.m_Value > b.m_Value; }
        public static bool operator <=(BigInteger a, BigInteger b) { return a.m_Value <= b.m_Value; }
        public static bool operator >=(BigInteger a, BigInteger b) { return a.m_Value >= b.m_Value; }

        public int CompareTo(object o) { return m_Value.CompareTo(((BigInteger)o).m_Value); }

        public override string ToString() { return m_Value.ToString(); }
    }
}
