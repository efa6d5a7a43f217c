// Stand-in for Unity's UnityEngine.Events (UnityAction, UnityEventBase, UnityEvent, UnityEvent<T0>):
// listeners added at run time (the scene wiring adds its handlers the same way), called in the order
// added; Invoke works on a snapshot, so listeners added or removed while it runs take effect next time.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] private List<Delegate> calls;

        private protected void Add(Delegate call) { if (call != null) (calls ??= new List<Delegate>()).Add(call); }
        private protected void Remove(Delegate call) { calls?.RemoveAll(c => c.Equals(call)); }
        private protected Delegate[] Calls() { return calls == null ? Array.Empty<Delegate>() : calls.ToArray(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke() { foreach (UnityAction c in Calls()) c(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in Calls()) c(arg0); }
    }
}
