namespace LorriTra._GameState
{
    /// <summary>
    /// Database for the scoring session
    /// </summary>
    public interface IScoringSessionDB
    {
        /// <summary>
        /// The count goes up with every StartSession call.
        /// </summary>
        int totalNumberOfSessions { get; }

        void StartSession();
        /// <summary>
        /// The shot position is given by x, y and z along with its zone names and the score it
        /// earned.
        /// </summary>
        void RegisterShoot(string ballBarycentricZone, float x, float y, float z, string hitZone, int scoreEarned);
    }
}
