// Stand-in for UnityEngine.Events (Unity engine): UnityEvent and UnityAction with persistent listeners
// (the inspector's wiring: a target object and a method name, serialized, so Instantiate carries them
// to the copy pointing at the copy's components) and runtime listeners (AddListener; not carried).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    internal class PersistentCall
    {
        public Object target;
        public string method;
    }

    [Serializable]
    public abstract partial class UnityEventBase
    {
        internal List<PersistentCall> persistentCalls = new();
        [NonSerialized] internal List<Delegate> calls = new();

        internal void Add(Delegate d) => calls.Add(d);
        internal void Remove(Delegate d) { int i = calls.LastIndexOf(d); if (i >= 0) calls.RemoveAt(i); }
        // As Unity: the persistent listeners whose target lives first, then the runtime ones.
        internal void Raise(params object[] args)
        {
            foreach (var p in persistentCalls.ToArray())
                if (p.target) Call(() => p.target.GetType().GetMethod(p.method).Invoke(p.target, args));
            foreach (var d in calls.ToArray()) Call(() => d.DynamicInvoke(args));
        }
        static void Call(Action call)
        {
            try { call(); }
            catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }
    }

    [Serializable]
    public partial class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void Invoke() => Raise();
    }

    [Serializable]
    public partial class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void Invoke(T0 arg0) => Raise(arg0);
    }

    [Serializable]
    public partial class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) => Add(call);
        public void RemoveListener(UnityAction<T0, T1, T2> call) => Remove(call);
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) => Raise(arg0, arg1, arg2);
    }
}
