// Stand-in for Unity's Time: simulated clocks advanced by the Host's frame loop. Scaled time
// (time, deltaTime) follows timeScale; inside FixedUpdate time and deltaTime are the fixed-step
// values. realtimeSinceStartup is the simulated unscaled clock, so runs are reproducible.
namespace UnityEngine
{
    /// <summary>
    /// The frame loop calls BeginFrame first, then wraps each fixed update in BeginFixedStep and
    /// EndFixedStep for as long as FixedStepDue holds.
    /// </summary>
    public static class Time
    {
        internal static double s_Time;
        internal static double s_FixedTime;
        internal static double s_UnscaledTime;
        internal static float s_DeltaTime;
        internal static float s_UnscaledDeltaTime;
        internal static float s_TimeScale = 1f;
        internal static float s_FixedDeltaTime = 0.02f;
        internal static int s_FrameCount;
        internal static bool s_InFixedStep;

        public static float time
        {
            get { return (float)(s_InFixedStep ? s_FixedTime : s_Time); }
        }

        public static float deltaTime
        {
            get { return s_InFixedStep ? s_FixedDeltaTime : s_DeltaTime; }
        }

        public static float fixedTime
        {
            get { return (float)s_FixedTime; }
        }

        public static float fixedDeltaTime
        {
            get { return s_FixedDeltaTime; }
            set { s_FixedDeltaTime = value > 0f ? value : s_FixedDeltaTime; }
        }

        public static float unscaledTime
        {
            get { return (float)s_UnscaledTime; }
        }

        public static float unscaledDeltaTime
        {
            get { return s_UnscaledDeltaTime; }
        }

        public static float realtimeSinceStartup
        {
            get { return (float)s_UnscaledTime; }
        }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value < 0f ? 0f : value; }
        }

        public static int frameCount
        {
            get { return s_FrameCount; }
        }

        /// <summary>
        /// Unity caps deltaTime at Time.maximumDeltaTime, but this stub does not, so a 1 s frame at
        /// timeScale 1 leaves 50 fixed steps of 0.02 due.
        /// </summary>
        internal static void BeginFrame(float unscaledDelta)
        {
            s_FrameCount++;
            s_UnscaledDeltaTime = unscaledDelta;
            s_UnscaledTime += unscaledDelta;
            s_DeltaTime = unscaledDelta * s_TimeScale;
            s_Time += s_DeltaTime;
        }

        internal static bool FixedStepDue()
        {
            return s_FixedTime + s_FixedDeltaTime <= s_Time + 1e-6;
        }

        internal static void BeginFixedStep()
        {
            s_FixedTime += s_FixedDeltaTime;
            s_InFixedStep = true;
        }

        internal static void EndFixedStep()
        {
            s_InFixedStep = false;
        }

        internal static void Reset()
        {
            s_Time = 0;
            s_FixedTime = 0;
            s_UnscaledTime = 0;
            s_DeltaTime = 0f;
            s_UnscaledDeltaTime = 0f;
            s_TimeScale = 1f;
            s_FixedDeltaTime = 0.02f;
            s_FrameCount = 0;
            s_InFixedStep = false;
        }
    }
}
