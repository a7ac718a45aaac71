// Stand-in for Unity's UnityEngine.Debug: every message goes to standard output, errors, warnings and
// exceptions with a prefix ("ERROR: ", "WARNING: ", "EXCEPTION: ").
using System;

namespace UnityEngine
{
    public static class Debug
    {
        private static readonly object s_Lock = new object();

        private static void Write(string prefix, object message)
        {
            string text = message == null ? "null" : message.ToString();
            lock (s_Lock)
            {
                Console.Out.WriteLine(prefix + text);
            }
        }

        public static void Log(object message)
        {
            Write("", message);
        }

        public static void LogWarning(object message)
        {
            Write("WARNING: ", message);
        }

        public static void LogError(object message)
        {
            Write("ERROR: ", message);
        }

        // The first line names the exception and its message; the stack trace follows.
        public static void LogException(Exception exception)
        {
            Write("EXCEPTION: ", exception == null ? null : exception.GetType().FullName + ": " + exception.Message
                + (exception.StackTrace == null ? "" : Environment.NewLine + exception.StackTrace));
        }
    }
}
