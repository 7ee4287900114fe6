// Stand-in for the Unity engine: Debug logging and LogType. Messages go to Console.Out and to
// Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Log = 3
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Write(Text(message), "", LogType.Log);
        }

        public static void LogError(object message)
        {
            Write(Text(message), "", LogType.Error);
        }

        // An exception thrown by a script is logged as an error, with its stack trace.
        internal static void LogException(Exception e)
        {
            Write(e.GetType().Name + ": " + e.Message, e.StackTrace ?? "", LogType.Error);
        }

        private static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        private static void Write(string condition, string stackTrace, LogType type)
        {
            string prefix = type == LogType.Error ? "Error: " : "";
            Console.Out.WriteLine(prefix + condition);
            if (stackTrace.Length > 0)
            {
                Console.Out.WriteLine(stackTrace);
            }
            Application.RaiseLog(condition, stackTrace, type);
        }
    }
}
