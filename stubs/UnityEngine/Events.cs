// Stand-in for UnityEngine.Events (UnityAction, UnityEvent): listeners added at run time, called in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Only run-time listeners: they are not serialized, so Instantiate gives the copy an empty event, as Unity does.</summary>
    [Serializable]
    public abstract class UnityEventBase : UnityEngine.UnityEvents.IEventCopy
    {
        [NonSerialized] List<Delegate> calls;

        protected void Add(Delegate d) { if (d != null) (calls ??= new List<Delegate>()).Add(d); }
        protected Delegate[] Calls() => calls == null ? Array.Empty<Delegate>() : calls.ToArray();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void Invoke() { foreach (UnityAction c in Calls()) c(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in Calls()) c(arg0); }
    }
}
