// Stand-in for Unity's ScriptableObject: a data object outside any scene; CreateInstance builds it
// and sends Awake and OnEnable, as Unity does.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            Engine.SendToObject(so, "Awake");
            Engine.SendToObject(so, "OnEnable");
            return so;
        }
    }
}
