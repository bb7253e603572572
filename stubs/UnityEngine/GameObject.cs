// Stand-in for the Unity engine's GameObject (UnityEngine): components, active state, tag, layer and SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        // live: active in the hierarchy of the scene, so its scripts get messages.
        internal bool live, active = true, asset, building, dying, dontDestroy;

        /// <summary>
        /// Any string is accepted as a tag here, whereas Unity's tag is a property whose setter
        /// throws for a tag that is not defined.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            Engine.objects.Add(this);
            if (Engine.built != null)
            {
                building = true;
                Engine.built.Add(this);
            }
            Refresh();
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        // False for prefabs, which are assets outside the scene.
        public bool activeInHierarchy => live;

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Refresh();
        }

        /// <summary>
        /// Only whole names match in this stub, whereas Unity's Find also treats a name containing
        /// '/' as a path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(go => go.live && go.name == name);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(transform is RectTransform)) transform.ToRect();
                return transform;
            }
            foreach (Type required in Engine.Required(type))
            {
                if (GetComponent(required) == null) AddComponent(required);
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Serialization.Create(c, 0);
            if (live && c is MonoBehaviour mb) Engine.Activate(mb);
            return c;
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            c.index = Engine.nextIndex++;
            components.Add(c);
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        // Depth first from this object; inactive objects are skipped unless asked for.
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.active) return;
            found.AddRange(go.components.OfType<T>());
            foreach (Transform child in go.transform.children) Collect(child.gameObject, includeInactive, found);
        }

        // Calls the method, private ones too, on every script of this object that has it.
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour && !c.destroyed) received |= Engine.Call(c, methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                // This stub writes the missing receiver to standard error, whereas Unity logs it
                // as an error in its console.
                Console.Error.WriteLine("SendMessage " + methodName + " has no receiver!");
            }
        }

        // Brings the live flag up to date for this object and its children, sending Awake, OnEnable and OnDisable.
        internal void Refresh()
        {
            Transform parent = transform.parentTransform;
            bool now = active && !asset && !building && !dying && (parent is null || parent.gameObject.live);
            if (now != live)
            {
                live = now;
                foreach (Component c in components.ToArray())
                {
                    if (live != now) break;
                    if (c is MonoBehaviour mb && !mb.destroyed)
                    {
                        if (now) Engine.Activate(mb);
                        else Engine.Deactivate(mb);
                    }
                }
            }
            foreach (Transform child in transform.children.ToArray()) child.gameObject.Refresh();
        }
    }
}
