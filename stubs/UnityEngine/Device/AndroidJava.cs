// Stand-in for Unity's AndroidJavaObject / AndroidJavaClass: there is no Java VM here, so each
// constructor and call writes one line to the console and each call answers default(T); a call
// typed AndroidJavaObject answers a handle to nothing, whose own calls answer the same way.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Every typed call goes through Answer, which logs and returns default(ReturnType). The
    /// exception is the exact type AndroidJavaObject: Answer builds one through the logging
    /// constructor, so a second "new" line follows its own. A call typed AndroidJavaClass still
    /// gets null.
    /// </summary>
    public class AndroidJavaObject : IDisposable
    {
        private readonly string m_ClassName;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_ClassName = className;
            Log("new " + className + "(" + FormatArgs(args) + ")");
        }

        // Used by AndroidJavaClass, which logs its own construction.
        private protected AndroidJavaObject(string className)
        {
            m_ClassName = className;
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            return Answer<ReturnType>("Call", methodName + "(" + FormatArgs(args) + ")");
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Log(m_ClassName + ".CallStatic " + methodName + "(" + FormatArgs(args) + ")");
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            return Answer<ReturnType>("CallStatic", methodName + "(" + FormatArgs(args) + ")");
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            return Answer<FieldType>("GetStatic", fieldName);
        }

        public void Dispose()
        {
        }

        private ReturnType Answer<ReturnType>(string kind, string call)
        {
            if (typeof(ReturnType) == typeof(AndroidJavaObject))
            {
                Log(m_ClassName + "." + kind + " " + call + " answers a handle to nothing");
                return (ReturnType)(object)new AndroidJavaObject(m_ClassName + "." + call);
            }
            Log(m_ClassName + "." + kind + "<" + typeof(ReturnType).Name + "> " + call + " answers " + (default(ReturnType) == null ? "null" : default(ReturnType).ToString()));
            return default(ReturnType);
        }

        protected static void Log(string line)
        {
            Console.WriteLine("[AndroidJava] no Java VM: " + line);
        }

        private static string FormatArgs(object[] args)
        {
            if (args == null)
            {
                return "null";
            }
            List<string> parts = new List<string>();
            foreach (object arg in args)
            {
                parts.Add(FormatArg(arg));
            }
            return string.Join(", ", parts);
        }

        private static string FormatArg(object arg)
        {
            if (arg == null)
            {
                return "null";
            }
            if (arg is string)
            {
                return "\"" + arg + "\"";
            }
            if (arg is AndroidJavaObject)
            {
                return ((AndroidJavaObject)arg).m_ClassName;
            }
            if (arg is IEnumerable)
            {
                List<string> items = new List<string>();
                foreach (object item in (IEnumerable)arg)
                {
                    items.Add(FormatArg(item));
                }
                return "[" + string.Join(", ", items) + "]";
            }
            return arg.ToString();
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
            : base(className)
        {
            Log("class " + className);
        }
    }
}
