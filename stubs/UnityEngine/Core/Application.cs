// Stand-in for Unity's Application: data folders under a folder of the run (Host.DataFolder), the
// platform the Host chooses, OpenURL and Quit recorded for the Host, the frame-rate setting and
// the legacy level-loading calls (forwarded to SceneManager).
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17
    }

    public static class Application
    {
        internal static string s_DataFolder;
        internal static RuntimePlatform s_Platform = RuntimePlatform.LinuxPlayer;
        internal static readonly List<string> s_OpenedURLs = new List<string>();
        internal static bool s_QuitRequested;
        internal static bool s_HasQuit;
        private static int s_TargetFrameRate = -1;

        internal static string DataFolder
        {
            get { return s_DataFolder ?? Path.Combine(System.Environment.CurrentDirectory, "UnityData"); }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static RuntimePlatform platform
        {
            get { return s_Platform; }
        }

        public static string persistentDataPath
        {
            get { return Folder("persistent"); }
        }

        public static string temporaryCachePath
        {
            get { return Folder("cache"); }
        }

        public static int targetFrameRate
        {
            get { return s_TargetFrameRate; }
            set { s_TargetFrameRate = value; }
        }

        private static string Folder(string name)
        {
            string path = Path.Combine(DataFolder, name);
            Directory.CreateDirectory(path);
            return path;
        }

        // No browser here: the address is kept for the Host (Host.LastOpenedURL).
        public static void OpenURL(string url)
        {
            lock (s_OpenedURLs)
            {
                s_OpenedURLs.Add(url);
            }
        }

        // Recorded; at the end of the frame OnApplicationQuit is sent and the loop stops.
        public static void Quit()
        {
            s_QuitRequested = true;
        }

        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            return SceneManager.LoadSceneAsync(levelName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
        {
            return SceneManager.LoadSceneAsync(levelName, LoadSceneMode.Additive);
        }

        internal static void Reset()
        {
            lock (s_OpenedURLs)
            {
                s_OpenedURLs.Clear();
            }
            s_QuitRequested = false;
            s_HasQuit = false;
            s_TargetFrameRate = -1;
            s_Platform = RuntimePlatform.LinuxPlayer;
        }
    }
}
