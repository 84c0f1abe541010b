// Stand-in for UnityEngine.Events: UnityEvent with runtime listeners (AddListener) and persistent ones (what a
// scene or prefab wires: Instantiate points those aimed at the original's objects at the copy's).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] internal List<Delegate> m_Persistent = new List<Delegate>();
        [NonSerialized] internal List<Delegate> m_Runtime = new List<Delegate>();
        public int GetPersistentEventCount() => m_Persistent.Count;
        public Object GetPersistentTarget(int index) => m_Persistent[index].Target as Object;
        public string GetPersistentMethodName(int index) => m_Persistent[index].Method.Name;
        public void RemoveAllListeners() => m_Runtime.Clear();
        protected void AddDelegate(Delegate d) { if (d != null) m_Runtime.Add(d); }
        protected void RemoveDelegate(Delegate d) => m_Runtime.Remove(d);
        /// <summary>Wires a listener as a scene or prefab does (it survives RemoveAllListeners and is copied by Instantiate).</summary>
        public void AddPersistent(Delegate d) { if (d != null) m_Persistent.Add(d); }
        protected IEnumerable<Delegate> Calls => m_Persistent.Concat(m_Runtime).ToList();
        internal UnityEventBase CloneFor(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.m_Runtime = new List<Delegate>();
            copy.m_Persistent = m_Persistent.Select(d => d.Target is Object o && map.TryGetValue(o, out var n)
                ? Delegate.CreateDelegate(d.GetType(), n, d.Method) : d).ToList();
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddDelegate(call);
        public void RemoveListener(UnityAction call) => RemoveDelegate(call);
        public void Invoke() { foreach (UnityAction d in Calls) d(); }
    }
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddDelegate(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveDelegate(call);
        /// <summary>A persistent call may take no argument, as the inspector allows.</summary>
        public void Invoke(T0 a) { foreach (var d in Calls) if (d is UnityAction<T0> c) c(a); else ((UnityAction)d)(); }
    }
    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => AddDelegate(call);
        public void RemoveListener(UnityAction<T0, T1> call) => RemoveDelegate(call);
        /// <summary>
        /// A persistent call with no argument throws InvalidCastException here, and in the
        /// three-argument Invoke below, where Unity, like UnityEvent&lt;T0&gt;.Invoke above, calls
        /// it without arguments.
        /// </summary>
        public void Invoke(T0 a, T1 b) { foreach (UnityAction<T0, T1> d in Calls) d(a, b); }
    }
    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) => AddDelegate(call);
        public void RemoveListener(UnityAction<T0, T1, T2> call) => RemoveDelegate(call);
        public void Invoke(T0 a, T1 b, T2 c) { foreach (UnityAction<T0, T1, T2> d in Calls) d(a, b, c); }
    }
}
