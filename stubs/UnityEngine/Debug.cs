// Stand-in of the Unity engine (UnityEngine.Debug): the game's log lines go to the console.
namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { System.Console.WriteLine(message); }
        public static void LogWarning(object message) { System.Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { System.Console.WriteLine("Error: " + message); }
        public static void LogException(System.Exception e) { System.Console.WriteLine("Exception: " + e); }
    }
}
