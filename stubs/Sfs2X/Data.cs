// Stand-in for the SmartFoxServer 2X client's data classes (Sfs2X.Entities.Data): SFSObject, SFSArray, Vec3D.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Sfs2X.Util;

namespace Sfs2X.Entities.Data
{
    public class SFSDataWrapper
    {
        public SFSDataWrapper(object data)
        {
            Data = data;
        }

        public object Data { get; }
    }

    public interface ISFSObject
    {
        string[] GetKeys();
        SFSDataWrapper GetData(string key);
        string ToJson();
        void PutNull(string key);
        void PutInt(string key, int value);
        void PutFloat(string key, float value);
        void PutUtfString(string key, string value);
        void PutByteArray(string key, ByteArray value);
        void PutSFSObject(string key, ISFSObject value);
        void PutSFSArray(string key, ISFSArray value);
        float GetFloat(string key);
        string GetUtfString(string key);
        ISFSObject GetSFSObject(string key);
    }

    public interface ISFSArray : IEnumerable
    {
        void AddSFSObject(ISFSObject value);
        void AddIntArray(int[] value);
        int[] GetIntArray(int index);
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

        public SFSDataWrapper GetData(string key) => data.TryGetValue(key, out var w) ? w : null;
        public string ToJson() => SFSJson.Write(this);

        private void Put(string key, object value) => data[key] = new SFSDataWrapper(value);

        // A missing key gives the type's default; a value of another type throws InvalidCastException.
        private T Get<T>(string key) => data.TryGetValue(key, out var w) ? (T)w.Data : default;

        public void PutNull(string key) => Put(key, null);
        public void PutInt(string key, int value) => Put(key, value);
        public void PutFloat(string key, float value) => Put(key, value);
        public void PutUtfString(string key, string value) => Put(key, value);
        public void PutByteArray(string key, ByteArray value) => Put(key, value);
        public void PutSFSObject(string key, ISFSObject value) => Put(key, value);
        public void PutSFSArray(string key, ISFSArray value) => Put(key, value);

        public float GetFloat(string key) => Get<float>(key);
        public string GetUtfString(string key) => Get<string>(key);
        public ISFSObject GetSFSObject(string key) => Get<ISFSObject>(key);
    }

    // Enumerating gives the raw elements (an SFSObject element as that SFSObject, an int as an int...).
    public class SFSArray : ISFSArray
    {
        private readonly List<SFSDataWrapper> items = new List<SFSDataWrapper>();

        public static SFSArray NewInstance()
        {
            return new SFSArray();
        }

        public IEnumerator GetEnumerator()
        {
            foreach (var item in items)
            {
                yield return item.Data;
            }
        }

        private void Add(object value) => items.Add(new SFSDataWrapper(value));
        private T Get<T>(int index) => (T)items[index].Data;

        public void AddSFSObject(ISFSObject value) => Add(value);
        public void AddIntArray(int[] value) => Add(value);

        public int[] GetIntArray(int index) => Get<int[]>(index);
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

    // A position built from floats.
    public class Vec3D
    {
        public Vec3D(float x, float y) : this(x, y, 0f)
        {
        }

        /// <summary>
        /// The z argument is dropped and no z can be read back, unlike the real Vec3D, which keeps
        /// all three coordinates.
        /// </summary>
        public Vec3D(float x, float y, float z)
        {
            FloatX = x;
            FloatY = y;
        }

        public float FloatX { get; }
        public float FloatY { get; }
    }
}
