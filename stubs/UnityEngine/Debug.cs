// Part of the Unity engine stand-in: Debug (writes to stderr; stdout belongs to the console).
namespace UnityEngine
{
    public static class Debug
    {
        static readonly object gate = new object();

        static void Write(string prefix, object message)
        {
            lock (gate)
            {
                System.Console.Error.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
            }
        }

        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogException(System.Exception exception) { Write("Exception: ", exception); }
    }
}
