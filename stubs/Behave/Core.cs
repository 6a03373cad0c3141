// Stand-in for Behave's Core: starts the runtime (its clock) once, however often Init is called.
using System.Diagnostics;

namespace Behave.Runtime
{
    public static class Core
    {
        private static Stopwatch s_Clock;

        public static void Init()
        {
            if (s_Clock == null)
            {
                s_Clock = Stopwatch.StartNew();
            }
        }

        // Seconds since the runtime started.
        internal static float Time
        {
            get
            {
                Init();
                return (float)s_Clock.Elapsed.TotalSeconds;
            }
        }
    }
}
