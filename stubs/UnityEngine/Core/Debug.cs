// Stand-in for UnityEngine.Debug (Unity engine): log calls raise Application.logMessageReceived, are kept in Recent, and go to stderr when Echo is on.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        const int RecentCount = 200;

        /// <summary>The last log messages (oldest first), for the host and the tests.</summary>
        public static readonly List<string> Recent = new List<string>();

        /// <summary>Write log messages to stderr (set by the host); off by default.</summary>
        public static bool Echo { get; set; }

        internal static void Write(LogType type, string message, string stackTrace = "")
        {
            string line = (type == LogType.Log ? "" : type + ": ") + message;
            lock (Recent)
            {
                Recent.Add(line);
                if (Recent.Count > RecentCount) Recent.RemoveAt(0);
            }
            if (Echo) Console.Error.WriteLine(type == LogType.Exception && stackTrace != "" ? line + Environment.NewLine + stackTrace : line);
            Application.RaiseLog(message, stackTrace, type);
        }

        internal static void Reset()
        {
            lock (Recent) Recent.Clear();
        }

        static string Text(object message) => message == null ? "Null" : message.ToString();

        public static void Log(object message) => Write(LogType.Log, Text(message));
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, Text(message));
        public static void LogError(object message) => Write(LogType.Error, Text(message));
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) => Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");

        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
    }
}
