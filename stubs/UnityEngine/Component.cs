// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: the lifecycle calls are made by Engine (found by
// name at any access level); coroutines and Invoke run on Engine's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject m_GameObject;
        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.transform;
        public override string name { get => m_GameObject?.name; set { if (m_GameObject != null) m_GameObject.name = value; } }
        public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }
        public bool CompareTag(string t) => m_GameObject.tag == t;

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public Component GetComponent(Type type) => m_GameObject.GetComponent(type);
        public Component GetComponent(string type) => m_GameObject.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => m_GameObject.TryGetComponent(out component);
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public void GetComponents<T>(List<T> results) => m_GameObject.GetComponents(results);
        public Component[] GetComponents(Type type) => m_GameObject.GetComponents(type);
        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => m_GameObject.GetComponentInChildren(type, includeInactive);
        public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) => m_GameObject.GetComponentsInChildren(includeInactive, results);
        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();
        /// <summary>
        /// includeInactive is not passed on, because this calls the overload without it. In Unity,
        /// true also searches inactive parents.
        /// </summary>
        public T GetComponentInParent<T>(bool includeInactive) => m_GameObject.GetComponentInParent<T>();
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => m_GameObject.GetComponentsInParent<T>(includeInactive);
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => m_GameObject.SendMessage(methodName, value, options);
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => m_GameObject.BroadcastMessage(methodName, parameter, options);
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        [NonSerialized] internal bool m_Awoken, m_Started, m_EnabledCalled;
        public bool enabled
        {
            get => m_Enabled;
            set { if (m_Enabled == value) return; m_Enabled = value; Engine.UpdateEnabled(this); }
        }
        public bool isActiveAndEnabled => m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy && !m_Destroyed;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();
        [NonSerialized] internal readonly List<Engine.Invocation> m_Invokes = new List<Engine.Invocation>();
        /// <summary>
        /// Only stored in this stub. In Unity, setting it to false skips the layout pass of OnGUI.
        /// </summary>
        public bool useGUILayout { get; set; }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (m_GameObject == null || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            m_Coroutines.Add(co);
            co.Advance();
            return co;
        }
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Engine.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            if (m == null) { Debug.LogError($"Coroutine '{methodName}' couldn't be started!"); return null; }
            var co = StartCoroutine((IEnumerator)m.Invoke(this, value == null ? null : new[] { value }));
            if (co != null) co.m_MethodName = methodName;
            return co;
        }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in m_Coroutines.ToArray()) if (c.m_Routine == routine) c.Stop(); }
        public void StopCoroutine(Coroutine routine) { routine?.Stop(); }
        public void StopCoroutine(string methodName) { foreach (var c in m_Coroutines.ToArray()) if (c.m_MethodName == methodName) c.Stop(); }
        public void StopAllCoroutines() { foreach (var c in m_Coroutines.ToArray()) c.Stop(); }

        public void Invoke(string methodName, float time) => m_Invokes.Add(new Engine.Invocation(methodName, Time.time + time, -1));
        public void InvokeRepeating(string methodName, float time, float repeatRate) => m_Invokes.Add(new Engine.Invocation(methodName, Time.time + time, repeatRate));
        public void CancelInvoke() => m_Invokes.Clear();
        public void CancelInvoke(string methodName) => m_Invokes.RemoveAll(i => i.Method == methodName);
        public bool IsInvoking() => m_Invokes.Count > 0;
        public bool IsInvoking(string methodName) => m_Invokes.Exists(i => i.Method == methodName);

        public static void print(object message) => Debug.Log(message);
    }
}
