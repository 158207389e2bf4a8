// Stand-in for the Unity engine (UnityEngine): Debug, which logs to the console and Host.Log and
// raises Application.logMessageReceived.
using System;
using System.Diagnostics;

namespace UnityEngine
{
    /// <summary>
    /// Unity's Debug also has LogFormat, Assert and DrawLine, which this one lacks.
    /// </summary>
    public static class Debug
    {
        static bool inHandler;

        public static void Log(object message) => Write(LogType.Log, message);
        /// <summary>
        /// The context object is ignored here, whereas Unity uses it to highlight that object from
        /// the editor console.
        /// </summary>
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => LogException(exception, null);
        public static void LogException(Exception exception, Object context) =>
            Emit(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");

        // Nothing is drawn.
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }

        static void Write(LogType type, object message) =>
            Emit(type, message == null ? "Null" : message.ToString(), new StackTrace(2, false).ToString());

        static void Emit(LogType type, string condition, string stackTrace)
        {
            Host.Log.Add(condition);
            Console.WriteLine(type == LogType.Log ? condition : type + ": " + condition);
            if (inHandler) return;
            inHandler = true;
            try { Application.RaiseLog(condition, stackTrace, type); }
            catch (Exception e) { Console.WriteLine("Exception in a logMessageReceived handler: " + e); }
            finally { inHandler = false; }
        }
    }
}
