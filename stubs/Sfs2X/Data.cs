// Replacement for the SmartFox client API, written from its callers: the typed data containers
// SFSObject / SFSArray (Sfs2X.Entities.Data). Values are kept boxed with a type tag.
using System;
using System.Collections.Generic;
using System.Text;

namespace Sfs2X.Entities.Data
{
    /// <summary>
    /// This enum has fewer types than the SmartFox one, which also has NULL and further array types
    /// such as bool, byte, long and double arrays, so the numbers behind these names do not match
    /// SmartFox's.
    /// </summary>
    public enum SFSDataType { BOOL, BYTE, SHORT, INT, LONG, FLOAT, DOUBLE, UTF_STRING, INT_ARRAY, UTF_STRING_ARRAY, SFS_OBJECT, SFS_ARRAY }

    internal struct SFSDataWrapper
    {
        public SFSDataType Type;
        public object Data;
        public SFSDataWrapper(SFSDataType type, object data) { Type = type; Data = data; }

        // One readable dump line (or block, for nested containers) per value.
        public static void Dump(StringBuilder sb, string indent, string label, SFSDataWrapper w)
        {
            sb.Append(indent).Append('(').Append(w.Type.ToString().ToLowerInvariant()).Append(") ").Append(label).Append(':');
            if (w.Data is SFSObject o) { sb.Append('\n'); o.DumpTo(sb, indent + "\t"); return; }
            if (w.Data is SFSArray a) { sb.Append('\n'); a.DumpTo(sb, indent + "\t"); return; }
            string text = w.Data == null ? "null"
                : w.Data is int[] ia ? "[" + string.Join(", ", ia) + "]"
                : w.Data is string[] sa ? "[" + string.Join(", ", sa) + "]"
                : Convert.ToString(w.Data, System.Globalization.CultureInfo.InvariantCulture);
            sb.Append(' ').Append(text).Append('\n');
        }
    }

    /// <summary>
    /// Only the getters and putters listed here exist. The SmartFox interface also has null values,
    /// more array types and conversion to binary or JSON, and none of these are in this stub.
    /// </summary>
    public interface ISFSObject
    {
        bool ContainsKey(string key);
        string[] GetKeys();
        int Size();
        string GetDump();
        bool GetBool(string key);
        byte GetByte(string key);
        short GetShort(string key);
        int GetInt(string key);
        long GetLong(string key);
        float GetFloat(string key);
        double GetDouble(string key);
        string GetUtfString(string key);
        int[] GetIntArray(string key);
        string[] GetUtfStringArray(string key);
        ISFSObject GetSFSObject(string key);
        ISFSArray GetSFSArray(string key);
        void PutBool(string key, bool val);
        void PutByte(string key, byte val);
        void PutShort(string key, short val);
        void PutInt(string key, int val);
        void PutLong(string key, long val);
        void PutFloat(string key, float val);
        void PutDouble(string key, double val);
        void PutUtfString(string key, string val);
        void PutIntArray(string key, int[] val);
        void PutUtfStringArray(string key, string[] val);
        void PutSFSObject(string key, ISFSObject val);
        void PutSFSArray(string key, ISFSArray val);
    }

    public class SFSObject : ISFSObject
    {
        private readonly Dictionary<string, SFSDataWrapper> data = new Dictionary<string, SFSDataWrapper>();

        public static SFSObject NewInstance() { return new SFSObject(); }

        public bool ContainsKey(string key) { return data.ContainsKey(key); }
        public string[] GetKeys() { return new List<string>(data.Keys).ToArray(); }
        public int Size() { return data.Count; }

        public string GetDump()
        {
            StringBuilder sb = new StringBuilder();
            DumpTo(sb, "\t");
            return sb.ToString();
        }

        internal void DumpTo(StringBuilder sb, string indent)
        {
            foreach (KeyValuePair<string, SFSDataWrapper> kv in data)
                SFSDataWrapper.Dump(sb, indent, kv.Key, kv.Value);
        }

        // A missing key gives the type's default (0, false, null); a value of another type throws
        // InvalidCastException.
        private T Get<T>(string key)
        {
            SFSDataWrapper w;
            return data.TryGetValue(key, out w) ? (T)w.Data : default(T);
        }

        private void Put(string key, SFSDataType type, object val) { data[key] = new SFSDataWrapper(type, val); }

        public bool GetBool(string key) { return Get<bool>(key); }
        public byte GetByte(string key) { return Get<byte>(key); }
        public short GetShort(string key) { return Get<short>(key); }
        public int GetInt(string key) { return Get<int>(key); }
        public long GetLong(string key) { return Get<long>(key); }
        public float GetFloat(string key) { return Get<float>(key); }
        public double GetDouble(string key) { return Get<double>(key); }
        public string GetUtfString(string key) { return Get<string>(key); }
        public int[] GetIntArray(string key) { return Get<int[]>(key); }
        public string[] GetUtfStringArray(string key) { return Get<string[]>(key); }
        public ISFSObject GetSFSObject(string key) { return Get<ISFSObject>(key); }
        public ISFSArray GetSFSArray(string key) { return Get<ISFSArray>(key); }

        public void PutBool(string key, bool val) { Put(key, SFSDataType.BOOL, val); }
        public void PutByte(string key, byte val) { Put(key, SFSDataType.BYTE, val); }
        public void PutShort(string key, short val) { Put(key, SFSDataType.SHORT, val); }
        public void PutInt(string key, int val) { Put(key, SFSDataType.INT, val); }
        public void PutLong(string key, long val) { Put(key, SFSDataType.LONG, val); }
        public void PutFloat(string key, float val) { Put(key, SFSDataType.FLOAT, val); }
        public void PutDouble(string key, double val) { Put(key, SFSDataType.DOUBLE, val); }
        public void PutUtfString(string key, string val) { Put(key, SFSDataType.UTF_STRING, val); }
        public void PutIntArray(string key, int[] val) { Put(key, SFSDataType.INT_ARRAY, val); }
        public void PutUtfStringArray(string key, string[] val) { Put(key, SFSDataType.UTF_STRING_ARRAY, val); }
        public void PutSFSObject(string key, ISFSObject val) { Put(key, SFSDataType.SFS_OBJECT, val); }
        public void PutSFSArray(string key, ISFSArray val) { Put(key, SFSDataType.SFS_ARRAY, val); }
    }

    /// <summary>
    /// This interface is limited to these members in the same way. The SmartFox array also has null
    /// entries, Contains, element removal and further array types.
    /// </summary>
    public interface ISFSArray
    {
        int Count { get; }
        int Size();
        string GetDump();
        bool GetBool(int index);
        byte GetByte(int index);
        short GetShort(int index);
        int GetInt(int index);
        long GetLong(int index);
        float GetFloat(int index);
        double GetDouble(int index);
        string GetUtfString(int index);
        int[] GetIntArray(int index);
        string[] GetUtfStringArray(int index);
        ISFSObject GetSFSObject(int index);
        ISFSArray GetSFSArray(int index);
        void AddBool(bool val);
        void AddByte(byte val);
        void AddShort(short val);
        void AddInt(int val);
        void AddLong(long val);
        void AddFloat(float val);
        void AddDouble(double val);
        void AddUtfString(string val);
        void AddIntArray(int[] val);
        void AddUtfStringArray(string[] val);
        void AddSFSObject(ISFSObject val);
        void AddSFSArray(ISFSArray val);
    }

    public class SFSArray : ISFSArray
    {
        private readonly List<SFSDataWrapper> data = new List<SFSDataWrapper>();

        public static SFSArray NewInstance() { return new SFSArray(); }

        public int Count { get { return data.Count; } }
        public int Size() { return data.Count; }

        public string GetDump()
        {
            StringBuilder sb = new StringBuilder();
            DumpTo(sb, "\t");
            return sb.ToString();
        }

        internal void DumpTo(StringBuilder sb, string indent)
        {
            for (int i = 0; i < data.Count; i++)
                SFSDataWrapper.Dump(sb, indent, i.ToString(), data[i]);
        }

        // An index out of range throws ArgumentOutOfRangeException; a value of another type throws
        // InvalidCastException.
        private T Get<T>(int index) { return (T)data[index].Data; }
        private void Add(SFSDataType type, object val) { data.Add(new SFSDataWrapper(type, val)); }

        public bool GetBool(int index) { return Get<bool>(index); }
        public byte GetByte(int index) { return Get<byte>(index); }
        public short GetShort(int index) { return Get<short>(index); }
        public int GetInt(int index) { return Get<int>(index); }
        public long GetLong(int index) { return Get<long>(index); }
        public float GetFloat(int index) { return Get<float>(index); }
        public double GetDouble(int index) { return Get<double>(index); }
        public string GetUtfString(int index) { return Get<string>(index); }
        public int[] GetIntArray(int index) { return Get<int[]>(index); }
        public string[] GetUtfStringArray(int index) { return Get<string[]>(index); }
        public ISFSObject GetSFSObject(int index) { return Get<ISFSObject>(index); }
        public ISFSArray GetSFSArray(int index) { return Get<ISFSArray>(index); }

        public void AddBool(bool val) { Add(SFSDataType.BOOL, val); }
        public void AddByte(byte val) { Add(SFSDataType.BYTE, val); }
        public void AddShort(short val) { Add(SFSDataType.SHORT, val); }
        public void AddInt(int val) { Add(SFSDataType.INT, val); }
        public void AddLong(long val) { Add(SFSDataType.LONG, val); }
        public void AddFloat(float val) { Add(SFSDataType.FLOAT, val); }
        public void AddDouble(double val) { Add(SFSDataType.DOUBLE, val); }
        public void AddUtfString(string val) { Add(SFSDataType.UTF_STRING, val); }
        public void AddIntArray(int[] val) { Add(SFSDataType.INT_ARRAY, val); }
        public void AddUtfStringArray(string[] val) { Add(SFSDataType.UTF_STRING_ARRAY, val); }
        public void AddSFSObject(ISFSObject val) { Add(SFSDataType.SFS_OBJECT, val); }
        public void AddSFSArray(ISFSArray val) { Add(SFSDataType.SFS_ARRAY, val); }
    }
}
