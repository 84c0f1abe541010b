// Stand-in for UnityEngine.Debug: each log is a line on the console (warnings and errors on standard error).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// Fixed at true, unlike Unity, where it is false in a release player.
        /// </summary>
        public static bool isDebugBuild => true;
        /// <summary>Told of each log line (type, text): the tests read what the game logged.</summary>
        public static event Action<LogType, string> Logged;
        static void Write(LogType type, object message)
        {
            string text = message?.ToString() ?? "Null";
            Logged?.Invoke(type, text);
            if (type == LogType.Log) Console.Out.WriteLine(text);
            else Console.Error.WriteLine((type == LogType.Warning ? "Warning: " : type == LogType.Exception ? "Exception: " : "Error: ") + text);
        }
        public static void Log(object message) => Write(LogType.Log, message);
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
        public static void LogException(Exception exception, Object context) => Write(LogType.Exception, exception);
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message); }
        /// <summary>
        /// These draw nothing and Break does not pause, unlike in Unity's editor.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f) { }
        public static void Break() { }
    }
    public enum LogType { Error, Assert, Warning, Log, Exception }
}
