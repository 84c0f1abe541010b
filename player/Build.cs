// Small helpers for the scene and prefab builders: objects under a parent, components with their fields set.
using System;
using UnityEngine;

namespace Player
{
    static class Build
    {
        /// <summary>A new object under parent (a UI object gets a RectTransform).</summary>
        public static GameObject Obj(string name, Transform parent = null, bool ui = false, bool active = true)
        {
            var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            if (!active) go.SetActive(false);
            return go;
        }
        public static GameObject Obj(string name, Component parent, bool ui = false, bool active = true) => Obj(name, parent.transform, ui, active);

        /// <summary>A new object under parent holding one component of type T, with its fields set by init.</summary>
        public static T Add<T>(string name, Transform parent, Action<T> init = null, bool ui = true, bool active = true) where T : Component
        {
            var c = Obj(name, parent, ui, active).AddComponent<T>();
            init?.Invoke(c);
            return c;
        }
        public static T Add<T>(string name, Component parent, Action<T> init = null, bool ui = true, bool active = true) where T : Component
            => Add(name, parent.transform, init, ui, active);

        /// <summary>The scene's main camera (tagged for Camera.main), with its Camera set by init.</summary>
        public static GameObject MainCamera(Action<Camera> init = null)
        {
            var cam = Obj("Main Camera");
            cam.tag = "MainCamera";
            cam.With(init);
            return cam;
        }

        /// <summary>A component of type T added to go, with its fields set by init.</summary>
        public static T With<T>(this GameObject go, Action<T> init = null) where T : Component
        {
            var c = go.AddComponent<T>();
            init?.Invoke(c);
            return c;
        }
    }
}
