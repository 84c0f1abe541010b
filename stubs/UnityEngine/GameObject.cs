// Stand-in for UnityEngine.GameObject: name, tag, layer, active state and components.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Objects are registered with the engine as they are built, and a few calls below act
    /// differently from Unity because they skip a check or drop an argument.
    /// </summary>
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
        [NonSerialized] internal bool m_ActiveSelf = true;
        [NonSerialized] internal bool m_IsAsset;
        [NonSerialized] internal bool m_DontDestroy;
        [NonSerialized] internal bool m_WasActive;
        [NonSerialized] internal string m_Scene;
        [NonSerialized] Transform m_Transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, Type.EmptyTypes) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            tag = "Untagged";
            m_IsAsset = Engine.BuildingAsset;
            m_Scene = SceneManagement.SceneManager.s_ActiveName;
            bool rect = components.Contains(typeof(RectTransform));
            m_Transform = rect ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            Engine.AddRoot(this);
            foreach (var t in components) if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
            Engine.UpdateActivation(this);
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        public string tag { get; set; }
        /// <summary>
        /// Any int is stored here, while Unity accepts only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public bool isStatic { get; set; }
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy => !m_Destroyed && !m_IsAsset && m_ActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public SceneManagement.Scene scene => new SceneManagement.Scene(m_DontDestroy ? "DontDestroyOnLoad" : m_Scene);

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            Engine.UpdateActivation(this);
        }
        [Obsolete] public bool active { get => activeSelf; set => SetActive(value); }
        public bool CompareTag(string t) => tag == t;

        internal void ReplaceTransform(Transform t)
        {
            var old = m_Transform;
            t.CopyFrom(old);
            t.m_GameObject = this;
            m_Components[m_Components.IndexOf(old)] = t;
            m_Transform = t;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = t;
            foreach (var c in t.m_Children) c.m_Parent = t;
            old.m_Destroyed = true;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                if (m_Transform is RectTransform r) return r;
                ReplaceTransform(new RectTransform());
                return m_Transform;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (rt != null && GetComponent(rt) == null) AddComponent(rt);
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            Engine.InitSerialized(c);
            m_Components.Add(c);
            Engine.OnComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => m_Components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.m_Destroyed);
        public Component GetComponent(string type) => m_Components.FirstOrDefault(c => c.GetType().Name == type && !c.m_Destroyed);
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public T[] GetComponents<T>() => m_Components.Where(c => c is T && !c.m_Destroyed).Cast<T>().ToArray();
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }
        public Component[] GetComponents(Type type) => m_Components.Where(c => type.IsInstanceOfType(c) && !c.m_Destroyed).ToArray();
        public T GetComponentInChildren<T>() => transform.ChildComponent<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => transform.ChildComponent<T>(includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => transform.ChildComponent(type, includeInactive);
        public T[] GetComponentsInChildren<T>() => transform.ChildComponents<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => transform.ChildComponents<T>(includeInactive);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public T GetComponentInParent<T>() => transform.ParentComponent<T>();
        /// <summary>
        /// includeInactive is ignored here, while Unity uses it to decide whether inactive parents
        /// are searched.
        /// </summary>
        public T GetComponentInParent<T>(bool includeInactive) => transform.ParentComponent<T>();
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => transform.ParentComponents<T>(includeInactive);

        /// <summary>
        /// options is ignored, so a missing receiver passes silently, while Unity reports an error
        /// for RequireReceiver when no component has the method.
        /// </summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            foreach (var c in m_Components.ToArray())
            {
                var m = Engine.FindMethod(c.GetType(), methodName, value == null ? 0 : 1);
                if (m != null) Engine.Call(c, m, value == null ? null : new[] { value });
            }
        }
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessageUpwards(string methodName, SendMessageOptions options)
        {
            for (var t = transform; t != null; t = t.parent) t.gameObject.SendMessage(methodName, null, options);
        }
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            SendMessage(methodName, parameter, options);
            foreach (Transform c in transform.m_Children.ToArray()) c.gameObject.BroadcastMessage(methodName, parameter, options);
        }

        public static GameObject Find(string name) => Engine.Find(name);
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        /// <summary>
        /// A tag that no object has gives null here, while Unity throws if the tag is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.AllWorldObjects(false).FirstOrDefault(g => g.tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.AllWorldObjects(false).Where(g => g.tag == tag).ToArray();
        /// <summary>
        /// Unity gives a primitive a mesh and a collider, but here it is an empty object named
        /// after the type.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type) => new GameObject(type.ToString());
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
}
