// Stand-in for UnityEngine.Debug: the log goes to standard output and to the handler the game registers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool isDebugBuild { get; internal set; }

        // What the player log printed since the player was reset, as printed.
        internal static readonly List<string> printed = new List<string>();

        public static void Log(object message) { Write(message, LogType.Log); }
        public static void LogWarning(object message) { Write(message, LogType.Warning); }
        /// <summary>
        /// The context argument is ignored in this stub; Unity attaches it to the log entry so that
        /// clicking the message in the Editor console selects that object.
        /// </summary>
        public static void LogWarning(object message, Object context) { Write(message, LogType.Warning); }
        public static void LogError(object message) { Write(message, LogType.Error); }

        public static void LogException(Exception exception)
        {
            Emit(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? string.Empty, LogType.Exception);
        }

        private static void Write(object message, LogType type)
        {
            Emit(message == null ? "Null" : message.ToString(), Environment.StackTrace, type);
        }

        private static void Emit(string condition, string stackTrace, LogType type)
        {
            string prefix = type == LogType.Log ? string.Empty : type + ": ";
            printed.Add(prefix + condition);
            Console.Out.WriteLine(prefix + condition);
            Console.Out.Flush();
            Application.LogCallback handler = Application.logCallback;
            if (handler != null)
            {
                handler(condition, stackTrace, type);
            }
        }
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }
}
