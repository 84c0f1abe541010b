// Stand-in for UnityEngine.Time: one fixed step of game time a frame (Engine.FrameTime), scaled by timeScale.
namespace UnityEngine
{
    /// <summary>
    /// Time moves only as the engine advances frames, never with the clock.
    /// </summary>
    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime => Engine.FrameTime * timeScale;
        public static float unscaledDeltaTime => Engine.FrameTime;
        public static float smoothDeltaTime => deltaTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedUnscaledDeltaTime => fixedDeltaTime;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float timeSinceLevelLoad => time - s_LevelLoad;
        /// <summary>
        /// Unity measures this in real seconds.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static float fixedTime => time;
        public static int frameCount { get; private set; }
        public static float maximumDeltaTime { get; set; } = 0.3333f;
        static float s_LevelLoad;
        internal static void Advance() { frameCount++; time += deltaTime; unscaledTime += unscaledDeltaTime; }
        internal static void LevelLoaded() => s_LevelLoad = time;
    }
}
