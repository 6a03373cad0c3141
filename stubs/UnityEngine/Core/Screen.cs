// Stand-in for Unity's Screen: the size the Host sets (default 1080x1920, portrait) and the
// sleep-timeout setting.
namespace UnityEngine
{
    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        internal static int s_Width = 1080;
        internal static int s_Height = 1920;
        private static int s_SleepTimeout = SleepTimeout.SystemSetting;

        public static int width
        {
            get { return s_Width; }
        }

        public static int height
        {
            get { return s_Height; }
        }

        public static int sleepTimeout
        {
            get { return s_SleepTimeout; }
            // Only stored: nothing reads it, while Unity applies it to the device's screen
            // dimming.
            set { s_SleepTimeout = value; }
        }

        internal static void Reset()
        {
            s_Width = 1080;
            s_Height = 1920;
            s_SleepTimeout = SleepTimeout.SystemSetting;
        }
    }
}
