// Stand-in for the Unity engine (a host): logging to standard output; only the members the project calls.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static readonly object s_Lock = new object();

        /// <summary>
        /// This is always true here. Unity gives true only in the editor and in development builds,
        /// and false in release builds.
        /// </summary>
        public static bool isDebugBuild => true;
        public static bool developerConsoleVisible { get; set; }
        public static void ClearDeveloperConsole() { }

        internal static void Write(string kind, string message, string stackTrace, int type)
        {
            lock (s_Lock)
            {
                Console.Out.WriteLine(kind == null ? message : kind + ": " + message);
                if (!string.IsNullOrEmpty(stackTrace)) Console.Out.WriteLine(stackTrace);
                Console.Out.Flush();
            }
            Application.RaiseLog(message, stackTrace ?? "", type);
        }

        public static void Log(object message) => Write(null, Str(message), null, 3);
        /// <summary>
        /// The context argument is ignored here. Unity uses it to highlight that object in the
        /// editor when the log entry is selected.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogFormat(Object context, string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Write("Warning", Str(message), null, 2);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogWarningFormat(Object context, string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogError(object message) => Write("Error", Str(message), null, 0);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogErrorFormat(Object context, string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) => LogException(exception, null);
        public static void LogException(Exception exception, Object context)
            => Write("Exception", exception.GetType().FullName + ": " + exception.Message, ScriptStack(exception.StackTrace)
                + (exception.InnerException != null ? "\nInner: " + exception.InnerException : ""), 4);

        /// <summary>The stack without the reflection frames through which the engine calls script messages.</summary>
        static string ScriptStack(string stack)
        {
            if (stack == null) return "";
            var lines = stack.Split('\n');
            return string.Join("\n", Array.FindAll(lines, l => !l.Contains("System.Reflection.") && !l.Contains("InvokeStub_")));
        }
        public static void Assert(bool condition) { if (!condition) Write("Assert", "Assertion failed", null, 1); }
        public static void Assert(bool condition, object message) { if (!condition) Write("Assert", Str(message), null, 1); }
        public static void Assert(bool condition, object message, Object context) => Assert(condition, message);

        /// <summary>
        /// The DrawLine and DrawRay overloads draw nothing here. In Unity they draw lines in the
        /// Scene view for the given duration.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
        /// <summary>
        /// This does nothing here. In Unity it pauses the editor.
        /// </summary>
        public static void Break() { }
        public static void DebugBreak() { }

        static string Str(object message) => message == null ? "Null" : message.ToString();
    }
}
