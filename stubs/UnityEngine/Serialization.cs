// Stand-in for the Unity engine's serializer (UnityEngine): creates a new script's serialised fields and copies objects for Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Serialization
    {
        /// <summary>
        /// Unity's serializer stops nesting at a depth of 10; this stub stops after 7.
        /// </summary>
        const int MaxDepth = 7;
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // The engine's own types keep all their state (their fields are copied whole).
        static bool Native(Type t) => t.Namespace != null && t.Namespace.StartsWith("UnityEngine");

        // Base classes whose fields belong to the engine's bookkeeping, not to the serialised data.
        static bool Stop(Type t) => t == null || t == typeof(object) || t == typeof(ValueType) || t == typeof(Object)
            || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject)
            || typeof(Transform).IsAssignableFrom(t);

        /// <summary>
        /// Only public and [SerializeField] fields count; [SerializeReference] is not recognised,
        /// so private fields marked only with it, and fields of interface or abstract type, are
        /// skipped, while Unity serialises them by reference.
        /// </summary>
        static bool IsSerialized(FieldInfo f) => (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
            && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && IsSerializable(f.FieldType);

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(UnityEventBase).IsAssignableFrom(t)) return !t.IsAbstract;
            if (t.IsArray || IsList(t))
            {
                Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                return (!t.IsArray || t.GetArrayRank() == 1) && !e.IsArray && !IsList(e) && IsSerializable(e);
            }
            if (t.IsAbstract || t.IsInterface || t.ContainsGenericParameters || typeof(Delegate).IsAssignableFrom(t)) return false;
            return Native(t) || (t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System"));
        }

        // Public and [SerializeField] fields of serialisable types, base classes included.
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; !Stop(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (IsSerialized(f)) yield return f;
                }
            }
        }

        internal static object New(Type t)
        {
            if (t.IsValueType || t.GetConstructor(Fields & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null) return Activator.CreateInstance(t, true);
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        // Fills null serialised fields as the engine's serializer does: events, lists, empty arrays and
        // [Serializable] classes (recursively, up to a depth), so scripts never meet null there.
        internal static void Create(object target, int depth)
        {
            if (depth > MaxDepth) return;
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                Type t = f.FieldType;
                if (t == typeof(string) || t.IsPrimitive || t.IsEnum || typeof(Object).IsAssignableFrom(t)) continue;
                object value = f.GetValue(target);
                if (value == null)
                {
                    value = t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : New(t);
                    f.SetValue(target, value);
                }
                if (!(value is UnityEventBase) && !(value is IList) && !Native(t))
                {
                    Create(value, depth + 1);
                    if (t.IsValueType) f.SetValue(target, value);
                }
            }
        }

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            var map = new Dictionary<Object, Object>();
            if (!(original is GameObject) && !(original is Component))
            {
                Object copy = (Object)New(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            bool inBuild = Engine.built != null;
            GameObject root = CopyTree(source, map);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
            {
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map, 0);
            }
            if (!(parent is null)) root.transform.SetParent(parent, worldPositionStays);
            if (position.HasValue)
            {
                root.transform.position = position.Value;
                root.transform.rotation = rotation.Value;
            }
            if (!inBuild)
            {
                foreach (Object copy in map.Values)
                {
                    if (copy is GameObject go) go.building = false;
                }
                root.Refresh();
            }
            return map[original];
        }

        // Copies objects, flags, transforms and components (not yet their fields) with no messages sent.
        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer, active = source.active, building = true, live = false };
            if (source.transform is RectTransform) go.transform.ToRect();
            go.transform.CopyLocal(source.transform);
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                var copy = (Component)New(c.GetType());
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                Transform copy = CopyTree(child.gameObject, map).transform;
                copy.parentTransform = go.transform;
                go.transform.children.Add(copy);
            }
            return go;
        }

        // Serialised fields for scripts; every field for the engine's own types.
        static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            if (source is Behaviour b) ((Behaviour)target).on = b.on;
            for (Type t = source.GetType(); !Stop(t); t = t.BaseType)
            {
                bool native = Native(t);
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (native ? f.IsLiteral || typeof(Delegate).IsAssignableFrom(f.FieldType) : !IsSerialized(f)) continue;
                    f.SetValue(target, Clone(f.GetValue(source), map, depth));
                }
            }
        }

        // Objects inside the copied hierarchy are replaced by their copies; data is deep-copied.
        static object Clone(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null || value is Delegate) return null;
            if (value is Object o) return map.TryGetValue(o, out Object copy) ? copy : o;
            if (value is UnityEventBase e) return CloneEvent(e, map);
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || (t.IsValueType && Native(t)) || depth > MaxDepth) return value;
            if (value is Array a && a.Rank == 1)
            {
                var array = (Array)a.Clone();
                for (int i = 0; i < array.Length; i++) array.SetValue(Clone(a.GetValue(i), map, depth + 1), i);
                return array;
            }
            if (value is IList list && t.IsGenericType)
            {
                var items = (IList)Activator.CreateInstance(t);
                foreach (object item in list) items.Add(Clone(item, map, depth + 1));
                return items;
            }
            if (value is IDictionary d)
            {
                var entries = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry entry in d) entries[Clone(entry.Key, map, depth + 1)] = Clone(entry.Value, map, depth + 1);
                return entries;
            }
            if (!IsSerializable(t)) return value;
            // A boxed struct from GetValue is already a copy; a class gets a new instance.
            object target = t.IsValueType ? value : New(t);
            CopyFields(value, target, map, depth + 1);
            return target;
        }

        // Persistent calls are kept (their targets remapped); runtime listeners are not copied.
        static UnityEventBase CloneEvent(UnityEventBase source, Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)New(source.GetType());
            foreach (PersistentCall call in source.calls)
            {
                copy.calls.Add(new PersistentCall
                {
                    target = (Object)Clone(call.target, map, 0),
                    method = call.method,
                    hasArgument = call.hasArgument,
                    argument = Clone(call.argument, map, 0),
                    state = call.state,
                });
            }
            return copy;
        }
    }
}
