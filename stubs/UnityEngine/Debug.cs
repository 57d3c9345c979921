// Stand-in for Unity's Debug: log messages go to the console and to the log callbacks that
// Application.RegisterLogCallback set.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static bool logging;

        public static void Log(object message) { Write(LogType.Log, message, ""); }

        public static void LogWarning(object message) { Write(LogType.Warning, message, ""); }

        public static void LogError(object message) { Write(LogType.Error, message, Environment.StackTrace); }

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        }

        static void Write(LogType type, object message, string stackTrace)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            if (type == LogType.Exception && stackTrace != "") Console.WriteLine(stackTrace);
            if (logging) return;
            logging = true;
            try { Application.Logged(text, stackTrace, type); }
            finally { logging = false; }
        }
    }

    /// <summary>
    /// This enum has no Assert (1), unlike Unity's LogType; the other numbers match Unity's.
    /// </summary>
    public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }
}
