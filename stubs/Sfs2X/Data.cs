// Stand-in for the SmartFoxServer 2X client's data classes (Sfs2X.Entities.Data): SFSObject, SFSArray, Vec3D.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Sfs2X.Util;

namespace Sfs2X.Entities.Data
{
    public enum SFSDataType
    {
        NULL,
        BOOL,
        INT,
        LONG,
        FLOAT,
        DOUBLE,
        UTF_STRING,
        BYTE_ARRAY,
        INT_ARRAY,
        FLOAT_ARRAY,
        UTF_STRING_ARRAY,
        SFS_ARRAY,
        SFS_OBJECT
    }

    public class SFSDataWrapper
    {
        public SFSDataWrapper(SFSDataType type, object data)
        {
            Type = type;
            Data = data;
        }

        public SFSDataType Type { get; }
        public object Data { get; }
    }

    public interface ISFSObject
    {
        string[] GetKeys();
        bool ContainsKey(string key);
        bool IsNull(string key);
        int Size();
        void RemoveElement(string key);
        SFSDataWrapper GetData(string key);
        string ToJson();
        void PutNull(string key);
        void PutBool(string key, bool value);
        void PutInt(string key, int value);
        void PutLong(string key, long value);
        void PutFloat(string key, float value);
        void PutDouble(string key, double value);
        void PutUtfString(string key, string value);
        void PutByteArray(string key, ByteArray value);
        void PutSFSObject(string key, ISFSObject value);
        void PutSFSArray(string key, ISFSArray value);
        void PutIntArray(string key, int[] value);
        void PutFloatArray(string key, float[] value);
        void PutUtfStringArray(string key, string[] value);
        bool GetBool(string key);
        int GetInt(string key);
        long GetLong(string key);
        float GetFloat(string key);
        double GetDouble(string key);
        string GetUtfString(string key);
        ByteArray GetByteArray(string key);
        ISFSObject GetSFSObject(string key);
        ISFSArray GetSFSArray(string key);
        int[] GetIntArray(string key);
        float[] GetFloatArray(string key);
        string[] GetUtfStringArray(string key);
    }

    public interface ISFSArray : IEnumerable
    {
        int Size();
        bool IsNull(int index);
        object GetElementAt(int index);
        SFSDataWrapper GetWrappedElementAt(int index);
        string ToJson();
        void AddNull();
        void AddBool(bool value);
        void AddInt(int value);
        void AddLong(long value);
        void AddFloat(float value);
        void AddDouble(double value);
        void AddUtfString(string value);
        void AddByteArray(ByteArray value);
        void AddSFSObject(ISFSObject value);
        void AddSFSArray(ISFSArray value);
        void AddIntArray(int[] value);
        void AddFloatArray(float[] value);
        void AddUtfStringArray(string[] value);
        bool GetBool(int index);
        int GetInt(int index);
        long GetLong(int index);
        float GetFloat(int index);
        double GetDouble(int index);
        string GetUtfString(int index);
        ByteArray GetByteArray(int index);
        ISFSObject GetSFSObject(int index);
        ISFSArray GetSFSArray(int index);
        int[] GetIntArray(int index);
        float[] GetFloatArray(int index);
        string[] GetUtfStringArray(int index);
    }

    // Keys keep their insertion order; putting an existing key replaces its value in place.
    public class SFSObject : ISFSObject
    {
        private readonly OrderedDictionary<string, SFSDataWrapper> data = new OrderedDictionary<string, SFSDataWrapper>();

        public static SFSObject NewInstance()
        {
            return new SFSObject();
        }

        public string[] GetKeys()
        {
            return new List<string>(data.Keys).ToArray();
        }

        public bool ContainsKey(string key) => data.ContainsKey(key);
        public bool IsNull(string key) => !data.TryGetValue(key, out var w) || w.Data == null;
        public int Size() => data.Count;
        public void RemoveElement(string key) => data.Remove(key);
        public SFSDataWrapper GetData(string key) => data.TryGetValue(key, out var w) ? w : null;
        public string ToJson() => SFSJson.Write(this);
        public override string ToString() => ToJson();

        private void Put(string key, SFSDataType type, object value) => data[key] = new SFSDataWrapper(type, value);

        // A missing key gives the type's default; a value of another type throws InvalidCastException.
        private T Get<T>(string key) => data.TryGetValue(key, out var w) ? (T)w.Data : default;

        public void PutNull(string key) => Put(key, SFSDataType.NULL, null);
        public void PutBool(string key, bool value) => Put(key, SFSDataType.BOOL, value);
        public void PutInt(string key, int value) => Put(key, SFSDataType.INT, value);
        public void PutLong(string key, long value) => Put(key, SFSDataType.LONG, value);
        public void PutFloat(string key, float value) => Put(key, SFSDataType.FLOAT, value);
        public void PutDouble(string key, double value) => Put(key, SFSDataType.DOUBLE, value);
        public void PutUtfString(string key, string value) => Put(key, SFSDataType.UTF_STRING, value);
        public void PutByteArray(string key, ByteArray value) => Put(key, SFSDataType.BYTE_ARRAY, value);
        public void PutSFSObject(string key, ISFSObject value) => Put(key, SFSDataType.SFS_OBJECT, value);
        public void PutSFSArray(string key, ISFSArray value) => Put(key, SFSDataType.SFS_ARRAY, value);
        public void PutIntArray(string key, int[] value) => Put(key, SFSDataType.INT_ARRAY, value);
        public void PutFloatArray(string key, float[] value) => Put(key, SFSDataType.FLOAT_ARRAY, value);
        public void PutUtfStringArray(string key, string[] value) => Put(key, SFSDataType.UTF_STRING_ARRAY, value);

        public bool GetBool(string key) => Get<bool>(key);
        public int GetInt(string key) => Get<int>(key);
        public long GetLong(string key) => Get<long>(key);
        public float GetFloat(string key) => Get<float>(key);
        public double GetDouble(string key) => Get<double>(key);
        public string GetUtfString(string key) => Get<string>(key);
        public ByteArray GetByteArray(string key) => Get<ByteArray>(key);
        public ISFSObject GetSFSObject(string key) => Get<ISFSObject>(key);
        public ISFSArray GetSFSArray(string key) => Get<ISFSArray>(key);
        public int[] GetIntArray(string key) => Get<int[]>(key);
        public float[] GetFloatArray(string key) => Get<float[]>(key);
        public string[] GetUtfStringArray(string key) => Get<string[]>(key);
    }

    // Enumerating gives the raw elements (an SFSObject element as that SFSObject, an int as an int...).
    public class SFSArray : ISFSArray
    {
        private readonly List<SFSDataWrapper> items = new List<SFSDataWrapper>();

        public static SFSArray NewInstance()
        {
            return new SFSArray();
        }

        public int Size() => items.Count;
        public bool IsNull(int index) => items[index].Data == null;
        public object GetElementAt(int index) => items[index].Data;
        public SFSDataWrapper GetWrappedElementAt(int index) => items[index];
        public string ToJson() => SFSJson.Write(this);
        public override string ToString() => ToJson();

        public IEnumerator GetEnumerator()
        {
            foreach (var item in items)
            {
                yield return item.Data;
            }
        }

        private void Add(SFSDataType type, object value) => items.Add(new SFSDataWrapper(type, value));
        private T Get<T>(int index) => (T)items[index].Data;

        public void AddNull() => Add(SFSDataType.NULL, null);
        public void AddBool(bool value) => Add(SFSDataType.BOOL, value);
        public void AddInt(int value) => Add(SFSDataType.INT, value);
        public void AddLong(long value) => Add(SFSDataType.LONG, value);
        public void AddFloat(float value) => Add(SFSDataType.FLOAT, value);
        public void AddDouble(double value) => Add(SFSDataType.DOUBLE, value);
        public void AddUtfString(string value) => Add(SFSDataType.UTF_STRING, value);
        public void AddByteArray(ByteArray value) => Add(SFSDataType.BYTE_ARRAY, value);
        public void AddSFSObject(ISFSObject value) => Add(SFSDataType.SFS_OBJECT, value);
        public void AddSFSArray(ISFSArray value) => Add(SFSDataType.SFS_ARRAY, value);
        public void AddIntArray(int[] value) => Add(SFSDataType.INT_ARRAY, value);
        public void AddFloatArray(float[] value) => Add(SFSDataType.FLOAT_ARRAY, value);
        public void AddUtfStringArray(string[] value) => Add(SFSDataType.UTF_STRING_ARRAY, value);

        public bool GetBool(int index) => Get<bool>(index);
        public int GetInt(int index) => Get<int>(index);
        public long GetLong(int index) => Get<long>(index);
        public float GetFloat(int index) => Get<float>(index);
        public double GetDouble(int index) => Get<double>(index);
        public string GetUtfString(int index) => Get<string>(index);
        public ByteArray GetByteArray(int index) => Get<ByteArray>(index);
        public ISFSObject GetSFSObject(int index) => Get<ISFSObject>(index);
        public ISFSArray GetSFSArray(int index) => Get<ISFSArray>(index);
        public int[] GetIntArray(int index) => Get<int[]>(index);
        public float[] GetFloatArray(int index) => Get<float[]>(index);
        public string[] GetUtfStringArray(int index) => Get<string[]>(index);
    }

    // Writes SFSObject/SFSArray contents as plain JSON: objects, arrays, numbers in invariant culture.
    internal static class SFSJson
    {
        public static string Write(object value)
        {
            var sb = new StringBuilder();
            Write(sb, value);
            return sb.ToString();
        }

        private static void Write(StringBuilder sb, object value)
        {
            switch (value)
            {
                case null:
                    sb.Append("null");
                    break;
                case bool b:
                    sb.Append(b ? "true" : "false");
                    break;
                case string s:
                    WriteString(sb, s);
                    break;
                case ISFSObject obj:
                    sb.Append('{');
                    var keys = obj.GetKeys();
                    for (int i = 0; i < keys.Length; i++)
                    {
                        if (i > 0) sb.Append(',');
                        WriteString(sb, keys[i]);
                        sb.Append(':');
                        Write(sb, obj.GetData(keys[i]).Data);
                    }
                    sb.Append('}');
                    break;
                case ByteArray bytes:
                    Write(sb, bytes.Bytes);
                    break;
                case IEnumerable list:
                    sb.Append('[');
                    bool first = true;
                    foreach (var item in list)
                    {
                        if (!first) sb.Append(',');
                        first = false;
                        Write(sb, item);
                    }
                    sb.Append(']');
                    break;
                case IFormattable number:
                    sb.Append(number.ToString(null, CultureInfo.InvariantCulture));
                    break;
                default:
                    WriteString(sb, value.ToString());
                    break;
            }
        }

        private static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                if (c == '"' || c == '\\') sb.Append('\\').Append(c);
                else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                else sb.Append(c);
            }
            sb.Append('"');
        }
    }

    // A position: built from floats or from ints; both views are readable (IntX truncates a float).
    public class Vec3D
    {
        private readonly bool isFloat;

        public Vec3D(float x, float y) : this(x, y, 0f)
        {
        }

        public Vec3D(float x, float y, float z)
        {
            FloatX = x;
            FloatY = y;
            FloatZ = z;
            isFloat = true;
        }

        public Vec3D(int x, int y) : this(x, y, 0)
        {
        }

        public Vec3D(int x, int y, int z)
        {
            FloatX = x;
            FloatY = y;
            FloatZ = z;
        }

        public float FloatX { get; }
        public float FloatY { get; }
        public float FloatZ { get; }
        public int IntX => (int)FloatX;
        public int IntY => (int)FloatY;
        public int IntZ => (int)FloatZ;
        public bool IsFloat() => isFloat;

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0}, {1}, {2})", FloatX, FloatY, FloatZ);
        }
    }
}
