// Stand-in for the Unity engine's JsonUtility (UnityEngine): reads JSON onto an object's serialised fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        // Public and [SerializeField] fields, nested objects, lists and arrays; unknown keys are ignored.
        // A boxed struct is filled in place.
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            // Malformed JSON throws System.Text.Json's JsonException here, whereas Unity's
            // JsonUtility reports a parse error as an ArgumentException.
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                Fill(objectToOverwrite, doc.RootElement);
            }
        }

        static void Fill(object target, JsonElement json)
        {
            if (json.ValueKind != JsonValueKind.Object) return;
            foreach (FieldInfo f in Serialization.SerializedFields(target.GetType()))
            {
                if (json.TryGetProperty(f.Name, out JsonElement value)) f.SetValue(target, Read(value, f.FieldType, f.GetValue(target)));
            }
        }

        static object Read(JsonElement json, Type type, object current)
        {
            if (typeof(Object).IsAssignableFrom(type)) return current;
            if (json.ValueKind == JsonValueKind.Null) return type.IsValueType ? current : null;
            if (type == typeof(string)) return json.ValueKind == JsonValueKind.String ? json.GetString() : json.GetRawText();
            if (type == typeof(bool)) return json.ValueKind == JsonValueKind.True || (json.ValueKind == JsonValueKind.Number && json.GetDouble() != 0);
            if (type.IsEnum)
            {
                return json.ValueKind == JsonValueKind.String ? Enum.Parse(type, json.GetString()) : Enum.ToObject(type, json.GetInt64());
            }
            if (type.IsPrimitive)
            {
                object number = json.ValueKind == JsonValueKind.String ? json.GetString()
                    : json.TryGetInt64(out long whole) ? whole : (object)json.GetDouble();
                return Convert.ChangeType(number, type, CultureInfo.InvariantCulture);
            }
            if (json.ValueKind == JsonValueKind.Array)
            {
                bool isList = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
                if (!type.IsArray && !isList) return current;
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                foreach (JsonElement item in json.EnumerateArray()) items.Add(Read(item, element, null));
                if (isList) return items;
                Array array = Array.CreateInstance(element, items.Count);
                items.CopyTo(array, 0);
                return array;
            }
            if (json.ValueKind != JsonValueKind.Object) return current;
            object target = current ?? Serialization.New(type);
            Fill(target, json);
            return target;
        }
    }
}
