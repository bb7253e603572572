// Stand-in for the Unity engine's Object (UnityEngine): names, the engine's null for destroyed objects, Instantiate, Destroy and Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        internal string objectName = "";

        // A component shares its GameObject's name.
        public string name
        {
            get { return this is Component c && !(c.gameObject is null) ? c.gameObject.objectName : objectName; }
            set
            {
                if (this is Component c && !(c.gameObject is null)) c.gameObject.objectName = value;
                else objectName = value;
            }
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = x is null || x.destroyed, yNull = y is null || y.destroyed;
            return xNull || yNull ? xNull && yNull : ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public override bool Equals(object other) => ReferenceEquals(this, other) || (other is null && destroyed);

        public override int GetHashCode() => base.GetHashCode();

        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
            => (T)Serialization.Instantiate(original, parent, worldPositionStays, null, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)Serialization.Instantiate(original, null, false, position, rotation);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => (T)Serialization.Instantiate(original, parent, false, position, rotation);

        // Takes effect at the end of the frame (or of the next Engine.Frame when called between frames).
        public static void Destroy(Object obj)
        {
            if (!(obj is null)) Engine.pendingDestroy.Add(obj);
        }

        // Kept across scene loads; only root objects survive, as in the engine.
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (!(go is null)) go.dontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        // Objects and components on active scene objects; prefabs are not in the scene.
        public static T[] FindObjectsOfType<T>() where T : Object => Find(typeof(T)).ConvertAll(o => (T)o).ToArray();

        static List<Object> Find(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (!go.live) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.components)
                {
                    if (type.IsInstanceOfType(c)) found.Add(c);
                }
            }
            return found;
        }
    }
}
