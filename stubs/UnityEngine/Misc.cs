// Stand-in for the Unity engine's Screen, Input, Debug, LayerMask, PlayerPrefs and script attributes (UnityEngine).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>
        /// These are fixed values that can be set, whereas Unity's Screen.width and height are
        /// read-only and report the real display.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;

        internal static void Reset()
        {
            width = 1920;
            height = 1080;
        }
    }

    public static class Input
    {
        /// <summary>
        /// Settable here, whereas Unity's Input.mousePosition is read-only and follows the real
        /// mouse.
        /// </summary>
        public static Vector3 mousePosition { get; set; }

        internal static void Reset()
        {
            mousePosition = Vector3.zero;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine("[Debug] " + message);
    }

    public struct LayerMask
    {
        private static readonly List<string> names = new List<string>
        {
            "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
        };

        // Names the engine does not know get their own layer from 8 up, kept for the process.
        public static int NameToLayer(string name)
        {
            lock (names)
            {
                int i = names.IndexOf(name);
                // An unknown name gets the next free index here, with no limit of 32 layers,
                // whereas Unity returns -1 for it.
                if (i < 0)
                {
                    names.Add(name);
                    i = names.Count - 1;
                }
                return i;
            }
        }
    }

    public static class PlayerPrefs
    {
        private static string filePath;
        private static Dictionary<string, string> values;

        public static string FilePath
        {
            get { return filePath ?? Path.Combine(AppContext.BaseDirectory, "game.playerprefs"); }
            set { filePath = value; values = null; }
        }

        // Values are kept as "f:", "i:" or "s:" followed by the text of the value.
        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        private static string Get(string key, string type)
        {
            return Values.TryGetValue(key, out string v) && v.StartsWith(type) ? v.Substring(2) : null;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            string v = Get(key, "f:");
            return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
        }

        public static void SetFloat(string key, float value) => Values[key] = "f:" + value.ToString("R", CultureInfo.InvariantCulture);

        public static void Save()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }

        // Drops unsaved values; the next read loads the file again.
        internal static void Reload()
        {
            values = null;
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver,
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The types are not stored in this stub, whereas Unity's RequireComponent keeps them in
        /// the public fields m_Type0 and m_Type1.
        /// </summary>
        public RequireComponent(Type type)
        {
        }

        public RequireComponent(Type type, Type type2)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public int order { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// The bounds are discarded here, whereas Unity's RangeAttribute keeps them in its min and
        /// max fields.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DefaultExecutionOrder : Attribute
    {
        public DefaultExecutionOrder(int order)
        {
        }
    }
}
