// Stand-in for the Unity player's own side (not a Unity API): what the Example and the tests use
// to drive the stand-in, in place of the editor's scenes and the player loop.
//   Host.Reset()                                  fresh world: every object destroyed, scenes, time,
//                                                 input, screen, quit/URL records and PlayerPrefs
//                                                 cache cleared (the PlayerPrefs file stays).
//   Host.SetField(target, "m_Name", value)        sets a field by name (any visibility, base classes
//                                                 too); ints/doubles convert to the field's type,
//                                                 arrays/lists to the field's element type.
//   Host.Configure(component, ("m_A", 1), ...)    sets the fields, then OnAfterDeserialize: what a
//                                                 scene load does to a component. Returns it.
//   Host.Make(type, ("a", 1), ...)                a plain serialized value with its fields set.
//   Host.RegisterScene("Name", () => {...})       a scene builder; SceneManager.LoadScene("Name")
//                                                 outside Step loads it at once (Awake/OnEnable
//                                                 after the builder returns).
//   Host.CreatePrefab("Ball") / MakePrefab(go)    a prefab asset: never active, outside every scene
//                                                 (not found, not unloaded); Instantiate gives an
//                                                 active clone in the current scene.
//   Host.Step(frames), Host.RunUntil(cond, max)   frame loop: Start, fixed steps (FixedUpdate,
//                                                 Physics.Simulate, WaitForFixedUpdate), Update,
//                                                 async loads, coroutines, Invoke, LateUpdate,
//                                                 Destroy, WaitForEndOfFrame, end-of-frame loads.
//   Host.FrameDeltaTime (default 1/60 s); Time.fixedDeltaTime (default 0.02 s).
//   Input: SetMousePosition, SetMouseButton (held state; Down/Up derived), SetTouches (next frame only).
//   SetScreenSize, Platform, DataFolder, LastOpenedURL/OpenedURLs, QuitRequested/HasQuit, Quit(),
//   SetApplicationPause(bool), LogReceived event, EchoLogsToConsole.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        private const BindingFlags k_AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static float FrameDeltaTime { get; set; } = 1f / 60f;

        public static bool EchoLogsToConsole { get; set; } = true;

        public static event Action<LogType, string> LogReceived;

        internal static void RaiseLog(LogType type, string text)
        {
            Action<LogType, string> handlers = LogReceived;
            if (handlers != null)
            {
                handlers(type, text);
            }
        }

        public static void Reset()
        {
            Engine.Reset();
            SceneManager.Reset();
            Time.Reset();
            Input.Reset();
            Screen.Reset();
            Application.Reset();
            PlayerPrefs.Reset();
            FrameDeltaTime = 1f / 60f;
        }

        // ---- fields ----

        public static void SetField(object target, string fieldName, object value)
        {
            FieldInfo field = FindField(target.GetType(), fieldName);
            if (field == null)
            {
                throw new ArgumentException("No field '" + fieldName + "' in " + target.GetType().FullName);
            }
            field.SetValue(target, ConvertTo(value, field.FieldType));
        }

        public static T Configure<T>(T target, params (string name, object value)[] fields) where T : Object
        {
            foreach ((string name, object value) in fields)
            {
                SetField(target, name, value);
            }
            if (target is ISerializationCallbackReceiver receiver)
            {
                receiver.OnAfterDeserialize();
            }
            return target;
        }

        // A plain serialized value (a struct or class, private nested types too) with its fields set
        // by name, as a scene's data holds it.
        public static object Make(Type type, params (string name, object value)[] fields)
        {
            object value = Activator.CreateInstance(type, true);
            foreach ((string name, object field) in fields)
            {
                SetField(value, name, field);
            }
            return value;
        }

        private static FieldInfo FindField(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo field = t.GetField(name, k_AnyInstance);
                if (field != null)
                {
                    return field;
                }
            }
            return null;
        }

        private static object ConvertTo(object value, Type type)
        {
            if (value == null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type.IsInstanceOfType(value))
            {
                return value;
            }
            if (type.IsEnum)
            {
                return value is string s ? Enum.Parse(type, s) : Enum.ToObject(type, value);
            }
            if (value is IConvertible && (type.IsPrimitive || type == typeof(string) || type == typeof(decimal)))
            {
                return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
            if (value is IEnumerable items && !(value is string))
            {
                Type element = type.IsArray ? type.GetElementType()
                    : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
                if (element != null)
                {
                    IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                    foreach (object item in items)
                    {
                        list.Add(ConvertTo(item, element));
                    }
                    if (!type.IsArray)
                    {
                        return list;
                    }
                    Array array = Array.CreateInstance(element, list.Count);
                    list.CopyTo(array, 0);
                    return array;
                }
            }
            throw new ArgumentException("Cannot store a " + value.GetType().FullName + " in a field of type " + type.FullName);
        }

        // ---- scenes and prefabs ----

        public static void RegisterScene(string name, Action build)
        {
            SceneManager.Register(name, build);
        }

        public static GameObject CreatePrefab(string name)
        {
            GameObject go = new GameObject(name);
            go.m_SceneHandle = Engine.PrefabSceneHandle;
            return go;
        }

        // Turns a root object into a prefab asset (best before components are added, so no Awake runs).
        public static void MakePrefab(GameObject go)
        {
            if (go.transform.parent != null)
            {
                go.transform.SetParent(null, true);
            }
            bool wasActive = go.activeInHierarchy;
            go.m_SceneHandle = Engine.PrefabSceneHandle;
            Engine.OnHierarchyActiveChanged(go, wasActive);
        }

        // ---- frame loop ----

        // Runs frames; does nothing once the application has quit.
        public static void Step(int frames = 1)
        {
            if (Engine.s_InFrame)
            {
                throw new InvalidOperationException("Host.Step called from inside a frame");
            }
            for (int i = 0; i < frames && !Application.s_HasQuit; ++i)
            {
                Engine.RunFrame(FrameDeltaTime);
            }
        }

        // Steps until cond is true (checked before each frame); false if maxFrames ran out or quit.
        public static bool RunUntil(Func<bool> cond, int maxFrames)
        {
            for (int i = 0; i < maxFrames; ++i)
            {
                if (cond())
                {
                    return true;
                }
                if (Application.s_HasQuit)
                {
                    return false;
                }
                Engine.RunFrame(FrameDeltaTime);
            }
            return cond();
        }

        // ---- input, screen, platform, data ----

        public static void SetMousePosition(Vector3 position)
        {
            Input.s_MousePosition = position;
        }

        public static void SetMouseButton(int button, bool held)
        {
            Input.s_Held[button] = held;
        }

        public static void SetTouches(params Touch[] touches)
        {
            Input.s_NextTouches = (Touch[])touches.Clone();
        }

        public static void SetScreenSize(int width, int height)
        {
            Screen.s_Width = width;
            Screen.s_Height = height;
        }

        public static RuntimePlatform Platform
        {
            get { return Application.s_Platform; }
            set { Application.s_Platform = value; }
        }

        // persistentDataPath is DataFolder/persistent, temporaryCachePath DataFolder/cache.
        // Default: <current directory>/UnityData. Changing it forgets the PlayerPrefs in memory.
        public static string DataFolder
        {
            get { return Application.DataFolder; }
            set
            {
                Application.s_DataFolder = value;
                PlayerPrefs.Reset();
            }
        }

        // ---- application ----

        public static string LastOpenedURL
        {
            get
            {
                lock (Application.s_OpenedURLs)
                {
                    return Application.s_OpenedURLs.Count > 0 ? Application.s_OpenedURLs[Application.s_OpenedURLs.Count - 1] : null;
                }
            }
        }

        public static IReadOnlyList<string> OpenedURLs
        {
            get
            {
                lock (Application.s_OpenedURLs)
                {
                    return Application.s_OpenedURLs.ToArray();
                }
            }
        }

        // Application.Quit was called (the quit itself happens at the end of that frame).
        public static bool QuitRequested
        {
            get { return Application.s_QuitRequested; }
        }

        public static bool HasQuit
        {
            get { return Application.s_HasQuit; }
        }

        // The player closing: OnApplicationQuit to every active object, PlayerPrefs saved.
        public static void Quit()
        {
            Engine.Quit();
        }

        public static void SetApplicationPause(bool paused)
        {
            Engine.BroadcastAll("OnApplicationPause", paused, true);
        }
    }
}
