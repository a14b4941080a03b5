// Stand-in for Unity's UnityEngine.Debug (the engine is not here): the log goes to the console with a prefix per kind.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        // A development build when the environment variable DEVELOPMENT_BUILD is "1".
        public static bool isDebugBuild
        {
            get { return Environment.GetEnvironmentVariable("DEVELOPMENT_BUILD") == "1"; }
        }

        public static void Log(object message)
        {
            Write("[log] ", message);
        }

        public static void LogWarning(object message)
        {
            Write("[warning] ", message);
        }

        public static void LogError(object message)
        {
            Write("[error] ", message);
        }

        public static void LogException(Exception exception)
        {
            Write("[error] ", exception);
        }

        private static void Write(string prefix, object message)
        {
            Console.Out.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
        }
    }
}
