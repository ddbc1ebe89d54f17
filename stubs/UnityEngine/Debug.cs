// Stand-in for Unity's UnityEngine.Debug: messages go to the console.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        private static string lastLog;

        public static bool isDebugBuild
        {
            get { return true; }
        }

        // a message repeated frame after frame prints once, as the console's Collapse shows it
        public static void Log(object message)
        {
            string text = message?.ToString();
            if (text != lastLog)
            {
                lastLog = text;
                Console.WriteLine(text);
            }
        }

        public static void LogFormat(string format, params object[] args)
        {
            Console.WriteLine(format, args);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Engine.LogException(exception);
        }

        public static void Assert(bool condition)
        {
            if (!condition)
            {
                LogError("Assertion failed");
            }
        }

        /// <summary>
        /// The Draw calls draw nothing here, where Unity shows the lines in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }
    }
}
