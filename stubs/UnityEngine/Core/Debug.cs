// Stand-in for Unity's Debug: log messages go to the console (and to Host.LogReceived);
// DrawLine has no scene view to draw into, so it draws nothing.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Debug
    {
        private static readonly object s_Lock = new object();

        /// <summary>
        /// The context argument is ignored by every log method here. Unity uses it to select that
        /// object when the console entry is clicked.
        /// </summary>
        public static void Log(object message, Object context = null)
        {
            Write(LogType.Log, message);
        }

        public static void LogWarning(object message, Object context = null)
        {
            Write(LogType.Warning, message);
        }

        public static void LogError(object message, Object context = null)
        {
            Write(LogType.Error, message);
        }

        public static void LogException(Exception exception, Object context = null)
        {
            Write(LogType.Exception, exception);
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f, bool depthTest = true)
        {
        }

        private static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            lock (s_Lock)
            {
                if (Host.EchoLogsToConsole)
                {
                    switch (type)
                    {
                        case LogType.Log:
                            Console.WriteLine(text);
                            break;
                        case LogType.Warning:
                            Console.WriteLine("Warning: " + text);
                            break;
                        default:
                            Console.WriteLine(type + ": " + text);
                            break;
                    }
                }
                Host.RaiseLog(type, text);
            }
        }
    }
}
