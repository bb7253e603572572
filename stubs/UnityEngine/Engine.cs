// Stand-in for the Unity engine's player loop (UnityEngine): the static driver the host (example, tests) runs frames, scenes and contacts with.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal sealed record PendingInvoke(MonoBehaviour Target, string Method, double Due);

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<(string, AsyncOperation)> pendingLoads = new List<(string, AsyncOperation)>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
        static readonly Dictionary<Type, int> orders = new Dictionary<Type, int>();
        // Objects made inside Build; null outside it.
        internal static List<GameObject> built;
        internal static int nextIndex;
        internal static double now;
        static double fixedNow;
        internal static string sceneName = "";

        // Exceptions thrown by scripts while the engine called them; they are logged and the frame goes on.
        public static readonly List<Exception> Exceptions = new List<Exception>();

        // A clean engine: every object (scene, DontDestroyOnLoad and prefabs) is destroyed at once.
        public static void Reset()
        {
            for (int i = 0; i < 10 && objects.Count > 0; i++)
            {
                foreach (GameObject go in objects.ToArray())
                {
                    if (go.transform.parentTransform is null) DestroyNow(go);
                }
            }
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroy.Clear();
            pendingLoads.Clear();
            scenes.Clear();
            resources.Clear();
            Exceptions.Clear();
            built = null;
            now = fixedNow = 0;
            sceneName = "";
            Time.time = 0;
            Time.deltaTime = 0;
            Time.frameCount = 0;
            Time.fixedDeltaTime = 0.02f;
            Input.Reset();
            Screen.Reset();
            Random.Reset();
            PlayerPrefs.Reload();
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        public static void RegisterResource(string path, Object asset) => resources[path] = asset;

        // An asset outside the scene: no messages, not found by FindObjectOfType, kept by scene loads.
        // Objects parented under it are assets too.
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name) { asset = true };
            go.Refresh();
            return go;
        }

        // Builds objects as a scene load does: Awake and OnEnable wait until everything is made and wired.
        public static void Build(Action build)
        {
            List<GameObject> outer = built;
            built = new List<GameObject>();
            try
            {
                build();
            }
            finally
            {
                List<GameObject> made = built;
                built = outer;
                foreach (GameObject go in made) go.building = false;
                foreach (GameObject go in made)
                {
                    if (!go.destroyed) go.Refresh();
                }
            }
        }

        public static void Frames(int count, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < count; i++) Frame(deltaTime);
        }

        public static void Run(float seconds, float deltaTime = 1f / 60f) => Frames((int)Math.Ceiling(seconds / deltaTime - 1e-4), deltaTime);

        // One frame: fixed steps due, Start, Update, coroutines and invokes, LateUpdate, then scene loads and Destroys.
        public static void Frame(float deltaTime = 1f / 60f)
        {
            Time.frameCount++;
            now += deltaTime;
            SetTime(now, deltaTime);
            RunStarts();
            // Every fixed step that is due runs within this frame, however long deltaTime is,
            // while Unity limits the catch-up with Time.maximumDeltaTime. For example, a single
            // 1-second frame on a reset engine, with fixedDeltaTime at 0.02, runs 50 fixed steps.
            while (fixedNow + Time.fixedDeltaTime <= now + 1e-6)
            {
                fixedNow += Time.fixedDeltaTime;
                SetTime(fixedNow, Time.fixedDeltaTime);
                FixedStep();
            }
            SetTime(now, deltaTime);
            RunStarts();
            Send("Update");
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!co.stopped && !co.fixedWait && Due(co)) Step(co);
            }
            foreach (PendingInvoke invoke in invokes.ToArray())
            {
                if (invoke.Due > now + 1e-5 || !invokes.Remove(invoke)) continue;
                if (!invoke.Target.destroyed) Call(invoke.Target, invoke.Method);
            }
            Send("LateUpdate");
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.live) continue;
                foreach (ParticleSystem system in go.components.OfType<ParticleSystem>().ToArray()) system.Step(deltaTime);
            }
            foreach ((string name, AsyncOperation operation) in pendingLoads.ToArray())
            {
                // A queued load completes whole at the end of the frame: the old scene is
                // destroyed and the new one built before isDone turns true and progress jumps to
                // 1. Unity loads asynchronously over one or more frames, with progress rising
                // along the way.
                pendingLoads.RemoveAt(0);
                Load(name);
                operation.progress = 1;
                operation.isDone = true;
            }
            while (pendingDestroy.Count > 0)
            {
                Object[] list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in list) DestroyNow(o);
            }
        }

        static void SetTime(double time, float deltaTime)
        {
            Time.time = (float)time;
            Time.deltaTime = deltaTime;
        }

        static void FixedStep()
        {
            Send("FixedUpdate");
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.live) continue;
                foreach (Rigidbody2D body in go.components.OfType<Rigidbody2D>().ToArray()) body.Step(Time.fixedDeltaTime);
            }
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!co.stopped && co.fixedWait) Step(co);
            }
        }

        static void Load(string name)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parentTransform is null && !go.dontDestroy && !go.asset) DestroyNow(go);
            }
            sceneName = name;
            Build(scenes[name]);
        }

        // OnCollisionEnter2D to a's scripts (about b, with the normal) and to b's (about a, with -normal).
        public static void Collide(GameObject a, GameObject b, Vector2 normal)
        {
            Deliver(a, "OnCollisionEnter2D", Contact(b, a, normal));
            Deliver(b, "OnCollisionEnter2D", Contact(a, b, -normal));
        }

        static Collision2D Contact(GameObject other, GameObject self, Vector2 normal)
        {
            // The contact point is the midpoint of the two objects' positions, and the normal is
            // whatever the host passes in. Unity takes both from the colliders' actual shapes.
            Vector2 point = ((Vector2)other.transform.position + (Vector2)self.transform.position) / 2;
            return new Collision2D
            {
                gameObject = other,
                transform = other.transform,
                collider = other.GetComponent<Collider2D>(),
                contacts = new[] { new ContactPoint2D { normal = normal, point = point } },
            };
        }

        public static void Trigger(GameObject a, GameObject b)
        {
            Deliver(a, "OnTriggerEnter2D", b.GetComponent<Collider2D>());
            Deliver(b, "OnTriggerEnter2D", a.GetComponent<Collider2D>());
        }

        public static void TriggerStay(GameObject a, GameObject b)
        {
            Deliver(a, "OnTriggerStay2D", b.GetComponent<Collider2D>());
            Deliver(b, "OnTriggerStay2D", a.GetComponent<Collider2D>());
        }

        // OnBecameVisible / OnBecameInvisible to its scripts, as the camera's view changes.
        public static void SetVisible(GameObject go, bool visible)
        {
            Deliver(go, visible ? "OnBecameVisible" : "OnBecameInvisible", null);
        }

        static void Deliver(GameObject go, string message, object arg)
        {
            if (!go.live) return;
            foreach (Component c in go.components.ToArray())
            {
                // Disabled scripts get no message here, whereas Unity sends collision and trigger
                // messages to disabled MonoBehaviours as well.
                if (c is MonoBehaviour mb && mb.enabled && !mb.destroyed) Call(mb, message, arg);
            }
        }

        // Scripts on active objects, by [DefaultExecutionOrder] and then creation.
        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in objects)
            {
                if (go.live) list.AddRange(go.components.OfType<MonoBehaviour>());
            }
            // Scripts with the same execution order run in creation order here, whereas Unity
            // guarantees no order between them.
            return list.OrderBy(mb => Order(mb.GetType())).ThenBy(mb => mb.index).ToList();
        }

        static int Order(Type type)
        {
            if (!orders.TryGetValue(type, out int order))
            {
                CustomAttributeData data = type.GetCustomAttributesData().FirstOrDefault(a => a.AttributeType == typeof(DefaultExecutionOrder));
                orders[type] = order = data == null ? 0 : (int)data.ConstructorArguments[0].Value;
            }
            return order;
        }

        static void Send(string message)
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.started && mb.enabled && mb.gameObject.live && !mb.destroyed) Call(mb, message);
            }
        }

        // Start before a script's first Update; scripts made by a Start get theirs in the same pass.
        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                List<MonoBehaviour> waiting = Behaviours().FindAll(mb => !mb.started && mb.enabled);
                if (waiting.Count == 0) return;
                foreach (MonoBehaviour mb in waiting)
                {
                    if (mb.started || !mb.enabled || !mb.gameObject.live || mb.destroyed) continue;
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
        }

        internal static void Activate(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb.enableSent && mb.gameObject.live && !mb.destroyed)
            {
                mb.enableSent = true;
                Call(mb, "OnEnable");
            }
        }

        internal static void Deactivate(MonoBehaviour mb)
        {
            StopCoroutines(co => co.owner == mb);
            if (mb.enableSent)
            {
                mb.enableSent = false;
                Call(mb, "OnDisable");
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (!mb.gameObject.live || !mb.awoken || mb.enabled == mb.enableSent) return;
            mb.enableSent = mb.enabled;
            Call(mb, mb.enabled ? "OnEnable" : "OnDisable");
        }

        internal static IEnumerable<Type> Required(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (CustomAttributeData a in t.GetCustomAttributesData())
                {
                    if (a.AttributeType != typeof(RequireComponent)) continue;
                    foreach (CustomAttributeTypedArgument arg in a.ConstructorArguments)
                    {
                        if (arg.Value is Type required) yield return required;
                    }
                }
            }
        }

        internal static bool Call(Object target, string name) => Call(target, name, new object[0]);

        internal static bool Call(Object target, string name, object arg) => Call(target, name, new[] { arg });

        // Calls the most derived method of that name (private too) taking no argument or the one given.
        static bool Call(Object target, string name, object[] args)
        {
            MethodInfo method = null;
            foreach (MethodInfo m in Methods(target.GetType(), name))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0 || (args.Length == 1 && (args[0] == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(args[0]))))
                {
                    method = m;
                    break;
                }
            }
            if (method == null) return false;
            try
            {
                method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : args, null);
            }
            catch (Exception e)
            {
                Report(e, target.GetType().Name + "." + name);
            }
            return true;
        }

        static MethodInfo[] Methods(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo[] found))
            {
                var list = new List<MethodInfo>();
                for (Type t = type; t != null && t.Namespace != "UnityEngine"; t = t.BaseType)
                {
                    list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1));
                }
                methods[(type, name)] = found = list.ToArray();
            }
            return found;
        }

        static void Report(Exception e, string where)
        {
            Exceptions.Add(e);
            Console.Error.WriteLine("Exception in " + where + ": " + e);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.live)
            {
                Console.Error.WriteLine("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(Predicate<Coroutine> which)
        {
            foreach (Coroutine co in coroutines.FindAll(which)) co.stopped = true;
            coroutines.RemoveAll(which);
        }

        // Runs the routine to its next yield and records what it waits for.
        static void Step(Coroutine co)
        {
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Report(e, "coroutine of " + co.owner.GetType().Name);
                more = false;
            }
            if (!more || co.stopped)
            {
                co.done = !more;
                co.stopped = true;
                coroutines.Remove(co);
                // Whatever waited for this routine goes on at once, as the engine resumes a caller.
                foreach (Coroutine waiting in coroutines.ToArray())
                {
                    if (co.done && waiting.waitOn == co && !waiting.stopped) Step(waiting);
                }
                return;
            }
            object current = co.routine.Current;
            co.frame = Time.frameCount;
            co.fixedWait = current is WaitForFixedUpdate;
            co.resumeAt = current is WaitForSeconds wait ? now + wait.seconds : 0;
            co.waitOn = current is IEnumerator nested ? StartCoroutine(co.owner, nested) : current;
        }

        // null and anything unknown: the next frame; WaitForSeconds: its time; Coroutine, AsyncOperation: when done.
        static bool Due(Coroutine co)
        {
            if (co.waitOn is Coroutine inner) return inner.done;
            if (co.waitOn is AsyncOperation operation) return operation.isDone;
            return Time.frameCount > co.frame && now + 1e-5 >= co.resumeAt;
        }

        internal static void DestroyNow(Object o)
        {
            if (o is null || o.destroyed) return;
            if (o is GameObject go) DestroyObject(go);
            else if (o is Transform) Console.Error.WriteLine("Destroying the transform component is not allowed.");
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    Deactivate(mb);
                    if (mb.awoken) Call(mb, "OnDestroy");
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
                invokes.RemoveAll(i => i.Target == c);
            }
            else o.destroyed = true;
        }

        // OnDisable through the hierarchy, then OnDestroy for every script that was awoken.
        static void DestroyObject(GameObject root)
        {
            var all = new List<GameObject>();
            Collect(root, all);
            root.dying = true;
            root.Refresh();
            foreach (GameObject go in all)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
                }
            }
            foreach (GameObject go in all)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
                objects.Remove(go);
            }
            StopCoroutines(co => co.owner.destroyed);
            invokes.RemoveAll(i => i.Target.destroyed);
            root.transform.parentTransform?.children.Remove(root.transform);
        }

        static void Collect(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform child in go.transform.children) Collect(child.gameObject, all);
        }
    }
}
