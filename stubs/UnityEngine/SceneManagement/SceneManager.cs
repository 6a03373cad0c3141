// Stand-in for Unity's SceneManager, Scene and LoadSceneMode. Scenes are builders (Actions)
// registered by name by the Host (Host.RegisterScene), their build index being the order of
// registration. Loading (Single) destroys every root object not marked DontDestroyOnLoad, runs the
// builder with Awake/OnEnable held until it returns (fields set first, as a scene load does), then
// raises sceneLoaded and sends OnLevelWasLoaded. LoadScene called outside a frame loads at once,
// inside a frame at the end of that frame. LoadSceneAsync advances progress by 0.3 per frame up to
// 0.9, and activates (loads) once allowSceneActivation is true; async loads run one after another.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        private readonly int m_Handle;

        internal Scene(int handle)
        {
            m_Handle = handle;
        }

        public int handle
        {
            get { return m_Handle; }
        }

        public string name
        {
            get
            {
                SceneManager.SceneData data = SceneManager.Find(m_Handle);
                return data != null ? data.Name : null;
            }
        }

        public int buildIndex
        {
            get
            {
                SceneManager.SceneData data = SceneManager.Find(m_Handle);
                return data != null ? data.BuildIndex : -1;
            }
        }

        public bool isLoaded
        {
            get
            {
                SceneManager.SceneData data = SceneManager.Find(m_Handle);
                return data != null && data.Loaded;
            }
        }

        public bool IsValid()
        {
            return SceneManager.Find(m_Handle) != null;
        }

        public static bool operator ==(Scene a, Scene b)
        {
            return a.m_Handle == b.m_Handle;
        }

        public static bool operator !=(Scene a, Scene b)
        {
            return a.m_Handle != b.m_Handle;
        }

        public override bool Equals(object other)
        {
            return other is Scene s && s.m_Handle == m_Handle;
        }

        public override int GetHashCode()
        {
            return m_Handle;
        }
    }

    public static class SceneManager
    {
        internal sealed class SceneData
        {
            public int Handle;
            public string Name;
            public int BuildIndex;
            public bool Loaded;
        }

        private sealed class PendingLoad
        {
            public string Name;
            public LoadSceneMode Mode;
            public AsyncOperation Operation;
        }

        private const float k_AsyncStep = 0.3f;
        private const float k_AsyncHold = 0.9f;

        private static readonly List<string> s_SceneNames = new List<string>();
        private static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        private static readonly List<SceneData> s_Loaded = new List<SceneData>();
        private static readonly List<PendingLoad> s_PendingLoads = new List<PendingLoad>();
        private static readonly List<PendingLoad> s_AsyncQueue = new List<PendingLoad>();
        private static SceneData s_Active;
        private static SceneData s_Building;
        private static int s_NextHandle = 1;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        static SceneManager()
        {
            Reset();
        }

        public static int sceneCount
        {
            get { return s_Loaded.Count; }
        }

        public static Scene GetActiveScene()
        {
            return new Scene(s_Active.Handle);
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (!CheckRegistered(sceneName))
            {
                return;
            }
            // Outside a frame, with no scene being built, the scene loads before this call
            // returns. Inside a frame it loads at the end of that same frame. Unity instead never
            // loads at once and completes the load in the next frame.
            if (Engine.s_InFrame || s_Building != null)
            {
                s_PendingLoads.Add(new PendingLoad { Name = sceneName, Mode = mode });
            }
            else
            {
                Load(sceneName, mode);
            }
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!CheckRegistered(sceneName))
            {
                return null;
            }
            AsyncOperation operation = new AsyncOperation();
            s_AsyncQueue.Add(new PendingLoad { Name = sceneName, Mode = mode, Operation = operation });
            return operation;
        }

        // ---- host side ----

        // The scene that objects created now belong to: the one being built, else the active one.
        internal static int HandleForNewObjects
        {
            get { return (s_Building ?? s_Active).Handle; }
        }

        internal static SceneData Find(int handle)
        {
            foreach (SceneData data in s_Loaded)
            {
                if (data.Handle == handle)
                {
                    return data;
                }
            }
            return s_Building != null && s_Building.Handle == handle ? s_Building : null;
        }

        internal static void Register(string sceneName, Action build)
        {
            if (!s_Builders.ContainsKey(sceneName))
            {
                s_SceneNames.Add(sceneName);
            }
            s_Builders[sceneName] = build;
        }

        // Once per frame, after Update: the first queued async load advances or activates.
        internal static void UpdateAsyncOperations()
        {
            if (s_AsyncQueue.Count == 0)
            {
                return;
            }
            PendingLoad head = s_AsyncQueue[0];
            AsyncOperation operation = head.Operation;
            if (operation.m_Progress < k_AsyncHold)
            {
                // Here progress rises by a fixed 0.3 per frame, capped at 0.9, whatever the scene
                // holds. In Unity it follows the real loading work, and it likewise holds at 0.9
                // until activation is allowed.
                operation.m_Progress = Math.Min(k_AsyncHold, operation.m_Progress + k_AsyncStep);
            }
            else if (operation.allowSceneActivation)
            {
                s_AsyncQueue.RemoveAt(0);
                Load(head.Name, head.Mode);
                operation.Complete();
            }
        }

        // At the end of a frame: the LoadScene calls made during it.
        internal static void ProcessPendingLoads()
        {
            while (s_PendingLoads.Count > 0)
            {
                PendingLoad next = s_PendingLoads[0];
                s_PendingLoads.RemoveAt(0);
                Load(next.Name, next.Mode);
            }
        }

        internal static void Reset()
        {
            s_SceneNames.Clear();
            s_Builders.Clear();
            s_Loaded.Clear();
            s_PendingLoads.Clear();
            s_AsyncQueue.Clear();
            s_Building = null;
            sceneLoaded = null;
            s_Active = new SceneData { Handle = s_NextHandle++, Name = "Untitled", BuildIndex = -1, Loaded = true };
            s_Loaded.Add(s_Active);
        }

        private static bool CheckRegistered(string sceneName)
        {
            if (sceneName != null && s_Builders.ContainsKey(sceneName))
            {
                return true;
            }
            Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
            return false;
        }

        private static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                List<int> handles = new List<int>();
                foreach (SceneData data in s_Loaded)
                {
                    handles.Add(data.Handle);
                }
                Engine.DestroyRootsInScenes(handles);
                s_Loaded.Clear();
            }
            SceneData scene = new SceneData { Handle = s_NextHandle++, Name = sceneName, BuildIndex = s_SceneNames.IndexOf(sceneName) };
            SceneData previousBuilding = s_Building;
            s_Building = scene;
            Engine.BeginDefer();
            try
            {
                s_Builders[sceneName]();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                s_Building = previousBuilding;
                scene.Loaded = true;
                s_Loaded.Add(scene);
                if (mode == LoadSceneMode.Single)
                {
                    s_Active = scene;
                }
                Engine.EndDefer();
            }
            UnityAction<Scene, LoadSceneMode> handlers = sceneLoaded;
            if (handlers != null)
            {
                handlers(new Scene(scene.Handle), mode);
            }
            Engine.BroadcastAll("OnLevelWasLoaded", scene.BuildIndex, true);
        }
    }
}
