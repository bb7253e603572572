// Stand-in for the Unity engine's events (UnityEngine.Events): runtime listeners plus persistent (inspector-wired) calls with their call state.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public enum UnityEventCallState
    {
        Off = 0,
        RuntimeOnly = 2,
    }

    // One call wired in the inspector: a method of a target, given the event's arguments or a constant.
    internal sealed class PersistentCall
    {
        internal Object target;
        internal string method;
        internal bool hasArgument;
        internal object argument;
        internal UnityEventCallState state = UnityEventCallState.RuntimeOnly;

        internal void Invoke(object[] eventArgs)
        {
            if (state == UnityEventCallState.Off || target == null) return;
            object[] args = hasArgument ? new[] { argument } : eventArgs;
            MethodInfo m = Find(target.GetType(), args, true) ?? Find(target.GetType(), args, false);
            if (m == null && !hasArgument) m = Find(target.GetType(), new object[0], true);
            if (m == null) throw new MissingMethodException(target.GetType().Name, method);
            ParameterInfo[] ps = m.GetParameters();
            var callArgs = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
            {
                callArgs[i] = Convertible(args[i], ps[i].ParameterType) ? Convert.ChangeType(args[i], ps[i].ParameterType) : args[i];
            }
            m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, callArgs, null);
        }

        static bool Convertible(object arg, Type to) => arg != null && to.IsPrimitive && arg.GetType().IsPrimitive && arg.GetType() != to;

        // The most derived method of that name whose parameters take the arguments; exact types first.
        MethodInfo Find(Type type, object[] args, bool exact)
        {
            for (; type != null; type = type.BaseType)
            {
                foreach (MethodInfo m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != method) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length != args.Length) continue;
                    bool fits = true;
                    for (int i = 0; i < ps.Length && fits; i++)
                    {
                        Type p = ps[i].ParameterType;
                        fits = args[i] == null ? !p.IsValueType
                            : exact ? p == args[i].GetType()
                            : p.IsInstanceOfType(args[i]) || Convertible(args[i], p);
                    }
                    if (fits) return m;
                }
            }
            return null;
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        internal readonly List<PersistentCall> calls = new List<PersistentCall>();
        internal readonly List<Delegate> listeners = new List<Delegate>();

        public int GetPersistentEventCount() => calls.Count;

        public void SetPersistentListenerState(int index, UnityEventCallState state) => calls[index].state = state;

        // Inspector wiring, done by the host: the method gets the event's arguments (or none if it takes none).
        // A property setter is named "set_X"; the target may be a GameObject or a Component.
        public void AddPersistentListener(Object target, string methodName)
            => calls.Add(new PersistentCall { target = target, method = methodName });

        // Inspector wiring with a constant argument, e.g. LoadScene("Battle") or SetActive(false).
        public void AddPersistentListener(Object target, string methodName, object argument)
            => calls.Add(new PersistentCall { target = target, method = methodName, hasArgument = true, argument = argument });

        // Persistent calls run first, then a copy of the runtime listeners, so handlers may remove themselves.
        protected Delegate[] InvokePersistent(params object[] args)
        {
            foreach (PersistentCall call in calls.ToArray()) call.Invoke(args);
            return listeners.ToArray();
        }

        protected void Add(Delegate call) => listeners.Add(call);

        protected void Remove(Delegate call) => listeners.RemoveAll(d => d.Equals(call));
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);

        public void Invoke()
        {
            foreach (UnityAction a in InvokePersistent()) a();
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> a in InvokePersistent(arg0)) a(arg0);
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => Add(call);

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (UnityAction<T0, T1> a in InvokePersistent(arg0, arg1)) a(arg0, arg1);
        }
    }
}
