// The engine stand-in's own loop (no Unity type): it keeps the scene's objects, calls the MonoBehaviour lifecycle
// (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, found by name at any access level), runs
// coroutines and Invoke, copies objects for Instantiate and destroys them at the end of the frame.
// The player and the tests drive it with Step / Run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Game time that one frame takes.</summary>
        public const float FrameTime = 1f / 30f;
        /// <summary>Called once a frame after Update and the coroutines, before LateUpdate (tweens, plug-in timers).</summary>
        public static event Action OnFrame;
        internal static bool BuildingAsset;
        internal static int s_Deferred;
        static readonly List<GameObject> s_Roots = new List<GameObject>();
        static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
        static readonly List<(Object obj, float time)> s_ToDestroy = new List<(Object, float)>();
        static readonly List<Action> s_EndOfFrame = new List<Action>();
        internal static bool InFrame;

        public sealed class Invocation
        {
            public readonly string Method; public float Time; public readonly float Repeat;
            public Invocation(string m, float t, float r) { Method = m; Time = t; Repeat = r; }
        }

        // ---- roots and finding ----
        internal static void AddRoot(GameObject go) { if (!go.m_IsAsset && !s_Roots.Contains(go)) s_Roots.Add(go); }
        internal static void RemoveRoot(GameObject go) => s_Roots.Remove(go);
        public static IEnumerable<GameObject> Roots => s_Roots.Where(g => !g.m_Destroyed).ToList();
        internal static IEnumerable<GameObject> AllWorldObjects(bool includeInactive)
            => Roots.SelectMany(r => r.transform.SelfAndDescendants(includeInactive)).Select(t => t.gameObject);
        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            if (type == typeof(GameObject)) return AllWorldObjects(includeInactive).Cast<Object>();
            return AllWorldObjects(includeInactive).SelectMany(g => g.m_Components)
                .Where(c => type.IsInstanceOfType(c) && !c.m_Destroyed && (includeInactive || !(c is Behaviour b) || b.enabled)).Cast<Object>();
        }
        internal static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (var r in Roots.Where(r => r.activeInHierarchy && r.name == parts[0]))
                {
                    var t = parts.Length == 1 ? r.transform : r.transform.Find(parts[1]);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return AllWorldObjects(false).FirstOrDefault(g => g.name == name);
        }

        // ---- lifecycle ----
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            if (s_Methods.TryGetValue((type, name, args), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args && !x.IsGenericMethodDefinition);
            return s_Methods[(type, name, args)] = m;
        }
        internal static object Call(object target, MethodInfo m, object[] args = null)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }
        static void Message(Behaviour b, string name)
        {
            var m = FindMethod(b.GetType(), name, 0);
            if (m == null) return;
            var r = Call(b, m);
            if (name == "Start" && r is IEnumerator e && b is MonoBehaviour mb && mb.isActiveAndEnabled) mb.StartCoroutine(e);
        }

        /// <summary>A component that is not a Behaviour but is told when its object becomes active or inactive.</summary>
        internal interface IActivation { void ActiveChanged(bool active); }
        internal static void OnComponentAdded(Component c)
        {
            if (c is Behaviour b)
            {
                s_Behaviours.Add(b);
                if (s_Deferred == 0 && c.gameObject.activeInHierarchy) Activate(b);
            }
            else if (c is IActivation a && s_Deferred == 0 && c.gameObject.activeInHierarchy) a.ActiveChanged(true);
        }
        static void Activate(Behaviour b)
        {
            if (!b.m_Awoken) { b.m_Awoken = true; Message(b, "Awake"); }
            if (b.enabled && !b.m_EnabledCalled && !b.m_Destroyed && b.gameObject.activeInHierarchy) { b.m_EnabledCalled = true; Message(b, "OnEnable"); }
        }
        static void Deactivate(Behaviour b)
        {
            if (b.m_EnabledCalled) { b.m_EnabledCalled = false; Message(b, "OnDisable"); }
            if (b is MonoBehaviour mb) foreach (var co in mb.m_Coroutines.ToArray()) co.Stop();
        }
        internal static void UpdateEnabled(Behaviour b)
        {
            if (s_Deferred > 0 || b.gameObject == null || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) Activate(b);
            else if (b.m_EnabledCalled) { b.m_EnabledCalled = false; Message(b, "OnDisable"); }
        }
        /// <summary>Calls Awake/OnEnable or OnDisable on the objects under go whose active state in the hierarchy changed.</summary>
        internal static void UpdateActivation(GameObject go)
        {
            if (s_Deferred > 0 || go.m_IsAsset) return;
            bool active = go.activeInHierarchy;
            if (active == go.m_WasActive && !active) return;
            go.m_WasActive = active;
            foreach (var c in go.m_Components.ToArray())
                if (c is Behaviour b && !b.m_Destroyed) { if (active) Activate(b); else Deactivate(b); }
                else if (c is IActivation a && !c.m_Destroyed) a.ActiveChanged(active);
            foreach (var child in go.transform.m_Children.ToArray())
                if (child.gameObject.m_ActiveSelf) UpdateActivation(child.gameObject);
        }
        /// <summary>Builds objects (a scene) with their lifecycle held back until build returns, as Unity loads a scene.</summary>
        public static void BuildDeferred(Action build)
        {
            s_Deferred++;
            try { build(); }
            finally { s_Deferred--; }
            if (s_Deferred == 0) foreach (var r in Roots) UpdateActivation(r);
        }
        /// <summary>Builds an asset (a prefab): its objects live in no scene and get no lifecycle calls.</summary>
        public static T BuildAsset<T>(Func<T> build)
        {
            bool was = BuildingAsset; BuildingAsset = true;
            try { return build(); }
            finally { BuildingAsset = was; }
        }

        // ---- the frame ----
        public static void Run(float seconds)
        {
            // Rounds up to whole frames of FrameTime, so Run(0.1f) gives 3 steps and Run(0.11f)
            // gives 4. The small subtraction stops float error in an exact multiple from adding an
            // extra frame.
            int frames = Mathf.CeilToInt(seconds / FrameTime - 0.0001f);
            for (int i = 0; i < frames; i++) Step();
        }
        /// <summary>
        /// Unlike Unity's loop, a frame here has no FixedUpdate, physics or OnGUI step. Behaviours
        /// are called in the order they were added, with no script execution order.
        /// </summary>
        public static void Step()
        {
            InFrame = true;
            Time.Advance();
            Input.BeginFrame();
            var live = s_Behaviours.Where(b => !b.m_Destroyed).ToList();
            s_Behaviours.Clear(); s_Behaviours.AddRange(live);
            foreach (var b in live)
                if (!b.m_Started && b.isActiveAndEnabled) { b.m_Started = true; Message(b, "Start"); }
            foreach (var b in live) if (b.m_Started && b.isActiveAndEnabled) Message(b, "Update");
            foreach (var b in live)
                if (b is MonoBehaviour mb && mb.m_Invokes.Count > 0 && mb.isActiveAndEnabled) RunInvokes(mb);
            foreach (var b in live)
                if (b is MonoBehaviour mb && mb.m_Coroutines.Count > 0)
                    foreach (var co in mb.m_Coroutines.ToArray()) co.Tick(false);
            OnFrame?.Invoke();
            foreach (var b in live) if (b.m_Started && b.isActiveAndEnabled) Message(b, "LateUpdate");
            foreach (var b in live)
                if (b is MonoBehaviour mb && mb.m_Coroutines.Count > 0)
                    foreach (var co in mb.m_Coroutines.ToArray()) co.Tick(true);
            var end = s_EndOfFrame.ToArray(); s_EndOfFrame.Clear();
            foreach (var a in end) a();
            var due = s_ToDestroy.Where(d => d.time <= Time.time).ToList();
            s_ToDestroy.RemoveAll(d => d.time <= Time.time);
            foreach (var d in due) if (d.obj) DestroyNow(d.obj);
            InFrame = false;
            SceneManagement.SceneManager.EndOfFrame();
        }
        internal static void AtEndOfFrame(Action a) => s_EndOfFrame.Add(a);
        static void RunInvokes(MonoBehaviour mb)
        {
            foreach (var inv in mb.m_Invokes.ToArray())
            {
                if (inv.Time > Time.time) continue;
                if (inv.Repeat < 0) mb.m_Invokes.Remove(inv); else inv.Time += Mathf.Max(inv.Repeat, FrameTime);
                var m = FindMethod(mb.GetType(), inv.Method, 0);
                if (m != null) Call(mb, m); else Debug.LogError($"Trying to Invoke method: {mb.GetType().Name}.{inv.Method} couldn't be called.");
            }
        }

        // ---- destroy ----
        internal static void ScheduleDestroy(Object obj, float t) => s_ToDestroy.Add((obj, Time.time + t));
        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            if (obj is GameObject go) DestroyTrees(new List<GameObject> { go });
            else if (obj is Component c && !(c is Transform))
            {
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.m_Components.Remove(c);
            }
            else if (!(obj is Component)) obj.m_Destroyed = true;
        }
        /// <summary>Destroys whole trees as Unity does: every behaviour in them is disabled first, then each gets
        /// OnDestroy, so that none meets an object already gone.</summary>
        static void DestroyTrees(List<GameObject> roots)
        {
            var all = roots.Where(r => !r.m_Destroyed).SelectMany(r => r.transform.SelfAndDescendants(true)).Select(t => t.gameObject).ToList();
            foreach (var g in all)
                foreach (var c in g.m_Components.ToArray())
                    if (c is Behaviour b && !b.m_Destroyed)
                    {
                        if (g.activeInHierarchy) Deactivate(b);
                        else if (b is MonoBehaviour mb) mb.StopAllCoroutines();
                    }
            foreach (var g in all)
                foreach (var c in g.m_Components.ToArray())
                    if (c is Behaviour b && b.m_Awoken && !b.m_Destroyed) Message(b, "OnDestroy");
            foreach (var g in all)
            {
                foreach (var c in g.m_Components) c.m_Destroyed = true;
                g.m_Destroyed = true;
                s_Roots.Remove(g);
            }
            foreach (var r in roots)
                if (r.transform.m_Parent != null) r.transform.m_Parent.m_Children.Remove(r.transform);
        }
        static void DestroyComponent(Component c, bool active)
        {
            if (c is Behaviour b)
            {
                if (active) Deactivate(b);
                else if (b is MonoBehaviour mb) mb.StopAllCoroutines();
                if (b.m_Awoken) Message(b, "OnDestroy");
            }
            c.m_Destroyed = true;
        }
        /// <summary>Destroys every object of the scenes (for a scene change, or between tests with all set).</summary>
        public static void Unload(bool all)
        {
            DestroyTrees(Roots.Where(r => all || !r.m_DontDestroy).ToList());
            s_ToDestroy.RemoveAll(d => !d.obj);
            if (all) { Application.QuitRequested = false; Input.Clear(); Time.timeScale = 1f; }
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<Object, Object>(), 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject result;
            s_Deferred++;
            try
            {
                result = CloneTree(src, map);
                result.name = src.name + "(Clone)";
                foreach (var kv in map)
                    if (kv.Key is Component sc) CopyFields(sc, kv.Value, map, 0);
                if (parent != null) result.transform.SetParent(parent, worldPositionStays);
                if (position.HasValue) result.transform.position = position.Value;
                if (rotation.HasValue) result.transform.rotation = rotation.Value;
            }
            finally { s_Deferred--; }
            UpdateActivation(result);
            return original is Component oc ? map[oc] : result;
        }
        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.tag = src.tag; go.layer = src.layer; go.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = go;
            var t = go.transform; var st = src.transform;
            t.m_LocalPosition = st.m_LocalPosition; t.m_LocalRotation = st.m_LocalRotation; t.m_LocalScale = st.m_LocalScale;
            map[st] = t;
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.m_GameObject = go;
                go.m_Components.Add(nc);
                if (nc is Behaviour nb) s_Behaviours.Add(nb);
                map[c] = nc;
            }
            foreach (var child in st.m_Children)
            {
                var cgo = CloneTree(child.gameObject, map);
                RemoveRoot(cgo);
                cgo.transform.m_Parent = t; t.m_Children.Add(cgo.transform);
            }
            return go;
        }
        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized || f.IsLiteral) return false;
            if (f.DeclaringType.Assembly == typeof(Engine).Assembly) return true;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true) || f.Name.EndsWith(">k__BackingField") && f.IsDefined(typeof(SerializeField), true);
        }
        /// <summary>Gives null serialized fields of game types the values Unity's serializer gives them: an empty
        /// string, list or array, a new instance of a [Serializable] class.</summary>
        internal static void InitSerialized(object target, int depth = 0)
        {
            if (depth > 7) return;
            for (var t = target.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                if (t.Assembly == typeof(Engine).Assembly) continue;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f) || f.GetValue(target) != null) continue;
                    var ft = f.FieldType;
                    object v = null;
                    if (ft == typeof(string)) v = "";
                    else if (ft.IsArray && ft.GetArrayRank() == 1) v = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
                    else if (ft.IsClass && !ft.IsAbstract && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft)
                        && ft.IsDefined(typeof(SerializableAttribute), false) && !(ft.Namespace ?? "").StartsWith("System")
                        && ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                    {
                        v = Activator.CreateInstance(ft, true);
                        InitSerialized(v, depth + 1);
                    }
                    if (v != null) f.SetValue(target, v);
                }
            }
        }
        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            for (var t = from.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    var v = f.GetValue(from);
                    if (TryCloneValue(v, map, depth, out var nv)) f.SetValue(to, nv);
                }
        }
        static bool TryCloneValue(object v, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = v;
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return true;
            if (v is Object o) { result = o && map.TryGetValue(o, out var m) ? m : o; return true; }
            var type = v.GetType();
            if (type.IsValueType) return true;
            if (depth > 10) return false;
            if (v is Array arr)
            {
                var na = Array.CreateInstance(type.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) if (TryCloneValue(arr.GetValue(i), map, depth + 1, out var e)) na.SetValue(e, i);
                result = na; return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(type);
                foreach (var x in (IList)v) { TryCloneValue(x, map, depth + 1, out var e); nl.Add(e); }
                result = nl; return true;
            }
            if (v is Events.UnityEventBase ev) { result = ev.CloneFor(map); return true; }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !(type.Namespace ?? "").StartsWith("System"))
            {
                object n;
                try { n = Activator.CreateInstance(type, true); } catch { return false; }
                CopyFields(v, n, map, depth + 1);
                result = n; return true;
            }
            return false;
        }
        internal static Object Remap(Object o, Dictionary<Object, Object> map) => o && map.TryGetValue(o, out var m) ? m : o;
    }
}
