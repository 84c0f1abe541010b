// Stand-in for UnityEngine.Input (a device): the player's and the tests' touches and keys are fed in with
// Touch/Key and seen by the game on the next frame (down), held, then released on the frame after (up).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly Queue<(bool touch, KeyCode key, Vector3 pos, GameObject target)> s_Queue = new Queue<(bool, KeyCode, Vector3, GameObject)>();
        static GameObject s_Target;
        static bool s_Down, s_Held, s_Up, s_Release;
        static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>(), s_KeysHeld = new HashSet<KeyCode>(), s_KeysUp = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; set; }
        public static bool anyKey => s_Held || s_KeysHeld.Count > 0;
        public static bool anyKeyDown => s_Down || s_KeysDown.Count > 0;
        public static bool multiTouchEnabled { get; set; }
        public static int touchCount => 0;
        public static Touch GetTouch(int index) => default;
        public static Touch[] touches => new Touch[0];

        /// <summary>Feeds a touch (a mouse press and release) at a screen position.</summary>
        public static void Touch(Vector3 screenPosition) => Touch(screenPosition, null);
        /// <summary>Feeds a touch aimed at an object, which gets the pointer events (see EventSystems.EventSystem.Click).</summary>
        public static void Touch(Vector3 screenPosition, GameObject target) => s_Queue.Enqueue((true, KeyCode.None, screenPosition, target));
        /// <summary>True while fed input waits to be seen by the game.</summary>
        public static bool Pending => s_Queue.Count > 0 || s_Held || s_KeysHeld.Count > 0;
        /// <summary>Feeds a key press and release.</summary>
        public static void Key(KeyCode key) => s_Queue.Enqueue((false, key, default, null));

        /// <summary>Drops fed input not yet seen (a fresh world starts with none).</summary>
        internal static void Clear() { s_Queue.Clear(); s_Down = s_Held = s_Up = s_Release = false; s_KeysDown.Clear(); s_KeysHeld.Clear(); s_KeysUp.Clear(); }
        internal static void BeginFrame()
        {
            s_Down = s_Up = false; s_KeysDown.Clear();
            if (s_Release) { s_Held = false; s_Up = true; s_Release = false; EventSystems.EventSystem.OnRelease(s_Target); }
            else EventSystems.EventSystem.EndFrame(true);
            s_KeysUp.Clear();
            foreach (var k in s_KeysHeld) s_KeysUp.Add(k);
            s_KeysHeld.Clear();
            if (s_Up || s_KeysUp.Count > 0) return;
            if (s_Queue.Count == 0) return;
            var e = s_Queue.Dequeue();
            if (e.touch) { mousePosition = e.pos; s_Down = s_Held = true; s_Release = true; s_Target = e.target; EventSystems.EventSystem.OnPress(e.target); }
            else { s_KeysDown.Add(e.key); s_KeysHeld.Add(e.key); }
        }

        public static bool GetMouseButtonDown(int button) => button == 0 && s_Down;
        public static bool GetMouseButton(int button) => button == 0 && s_Held;
        public static bool GetMouseButtonUp(int button) => button == 0 && s_Up;
        public static bool GetKeyDown(KeyCode key) => s_KeysDown.Contains(key) || key == KeyCode.Mouse0 && s_Down;
        public static bool GetKey(KeyCode key) => s_KeysHeld.Contains(key) || key == KeyCode.Mouse0 && s_Held;
        public static bool GetKeyUp(KeyCode key) => s_KeysUp.Contains(key) || key == KeyCode.Mouse0 && s_Up;
        public static bool GetKeyDown(string name) => System.Enum.TryParse<KeyCode>(name, true, out var k) && GetKeyDown(k);
        public static bool GetButtonDown(string name) => false;
        public static float GetAxis(string name) => 0f;
        public static float GetAxisRaw(string name) => 0f;
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadEnter = 271, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt, Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2, BackQuote = 96
    }
}
