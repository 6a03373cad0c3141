namespace LorriTra._GameState
{
    /// <summary>
    /// Database for the App Session
    /// </summary>
    public interface IAppSessionDB
    {
        /// <summary>
        /// Total uptime of the app in sessions, in seconds
        /// </summary>
        int totalUpTime { get; }

        /// <summary>
        /// Calls come in pairs, a start followed by an end, and the time between them adds to
        /// totalUpTime.
        /// </summary>
        void StartSession();
        void EndSession();
    }
}
