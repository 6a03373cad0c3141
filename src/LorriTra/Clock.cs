using RSG;
using LorriTra.Context;

namespace LorriTra
{
    using LorriTra._Clock;

    public static class Clock
    {
        private static IClock s_Instance = null;
		/// <summary>
        /// Returns true if the Clock instance has been set and is valid to use.
        /// </summary>
        public static bool IsAvailable
        {
            get
            {
                // Lazy lookup: the cached instance is kept once found. Until then, each access
                // queries the default context again.
                if(s_Instance == null)
                {
                    s_Instance = ContextService.Default.ResolveFirst<IClock>();
                }

                return s_Instance != null;
            }
        }

        /// <summary>
        /// Reads as 0 while no clock is registered, which freezes any timing built on it.
        /// </summary>
        public static float time { get { return IsAvailable ? s_Instance.time : 0f; } }
        public static float deltaTime { get { return IsAvailable ? s_Instance.deltaTime : 0f; } }
    }
}
