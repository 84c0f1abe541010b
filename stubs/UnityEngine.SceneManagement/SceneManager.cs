// Stand-in for UnityEngine.SceneManagement: a scene is the builder that the player registered under its name.
// Loading one destroys every object not kept with DontDestroyOnLoad, then builds the new scene (at the end of the
// frame when called during one).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly string m_Name;
        internal Scene(string name) { m_Name = name; }
        public string name => m_Name;
        public int buildIndex => SceneManager.s_Order.IndexOf(m_Name);
        public bool isLoaded => m_Name == SceneManager.s_ActiveName;
        public bool IsValid() => m_Name != null;
        public GameObject[] GetRootGameObjects() { var n = m_Name; return new List<GameObject>(Engine.Roots).FindAll(g => g.scene.name == n).ToArray(); }
    }
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        internal static readonly List<string> s_Order = new List<string>();
        internal static string s_ActiveName = "";
        static (string name, AsyncOperation op)? s_Pending;
        static readonly List<(string name, AsyncOperation op)> s_Async = new List<(string, AsyncOperation)>();
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;
        public static int sceneCount => 1;
        public static int sceneCountInBuildSettings => s_Order.Count;

        /// <summary>Registers a scene's builder (the player's part, as the build settings list the scenes).</summary>
        public static void Register(string name, Action build) { s_Builders[name] = build; if (!s_Order.Contains(name)) s_Order.Add(name); }
        public static bool IsRegistered(string name) => s_Builders.ContainsKey(name);

        public static Scene GetActiveScene() => new Scene(s_ActiveName);
        public static Scene GetSceneByName(string name) => new Scene(name);
        public static void LoadScene(int index) => LoadScene(s_Order[index]);
        public static void LoadScene(string name) => LoadScene(name, LoadSceneMode.Single);
        /// <summary>
        /// The mode argument is ignored, so an Additive load replaces the active scene just as
        /// Single does. Unity keeps the scenes already loaded; LoadSceneAsync below ignores the
        /// mode too.
        /// </summary>
        public static void LoadScene(string name, LoadSceneMode mode)
        {
            if (!s_Builders.ContainsKey(name)) { Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings."); return; }
            if (Engine.InFrame) s_Pending = (name, null); else Load(name);
        }
        public static AsyncOperation LoadSceneAsync(int index) => LoadSceneAsync(s_Order[index]);
        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!s_Builders.ContainsKey(name)) { Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings."); return null; }
            var op = new AsyncOperation();
            s_Async.Add((name, op));
            return op;
        }
        /// <summary>
        /// Nothing is unloaded and the operation is complete at once. Unity unloads the named scene
        /// over later frames.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string name) { var op = new AsyncOperation(); op.Complete(); return op; }

        internal static void EndOfFrame()
        {
            foreach (var a in s_Async.ToArray())
            {
                // An asynchronous load takes a few frames to reach 0.9, then waits for allowSceneActivation.
                a.op.m_Progress = Mathf.Min(0.9f, a.op.m_Progress + 0.15f);
                if (a.op.m_Progress >= 0.9f && a.op.allowSceneActivation) { s_Async.Remove(a); s_Pending = a; break; }
            }
            if (s_Pending is var (name, op))
            {
                s_Pending = null;
                Load(name);
                op?.Complete();
            }
        }
        static void Load(string name)
        {
            var old = GetActiveScene();
            Engine.Unload(false);
            s_Async.Clear();
            sceneUnloaded?.Invoke(old);
            s_ActiveName = name;
            Time.LevelLoaded();
            Engine.BuildDeferred(s_Builders[name]);
            // As in Unity, an exception in a handler is logged and the load goes on.
            try { activeSceneChanged?.Invoke(old, GetActiveScene()); } catch (Exception e) { Debug.LogException(e); }
            try { sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single); } catch (Exception e) { Debug.LogException(e); }
        }
    }
}
