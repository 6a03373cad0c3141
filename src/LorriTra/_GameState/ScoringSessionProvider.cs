/*
 * Records shots, grouped into scoring sessions. ScoringSessionDB keeps only the current session's
 * rounds and a running count of sessions. Each new session replaces the previous one, and a shot
 * that arrives before any session starts one. Every change marks the store dirty so that GameState
 * saves it, while EmptyScoringSessionDB is the shared no-op returned when no GameState exists.
 */
namespace LorriTra._GameState
{
	using System.Collections.Generic;
    using UnityEngine;

    public class EmptyScoringSessionDB : IScoringSessionDB
    {
        private static EmptyScoringSessionDB m_Default = new EmptyScoringSessionDB();

        public static IScoringSessionDB Default
        {
            get { return m_Default; }
        }

        public int totalNumberOfSessions {
            get { return 0; }
        }

        public void RegisterShoot(string ballBarycentricZone, float x, float y, float z, string hitZone, int scoreEarned)
        {
            Debug.LogWarning("Using Empty Service");
        }

        public void StartSession()
        {
            Debug.LogWarning("Using Empty Service");
        }
    }

	[System.Serializable]
	internal class ScoringSessionDB : IScoringSessionDB
	{
		/// <summary>
		/// Holds the current session only. An earlier session is dropped when StartSession replaces
		/// it, but it stays counted in the total.
		/// </summary>
		private ScoringSessionEntry m_LastScoringSession;

        private int m_TotalNumberOfSessions;

		public ScoringSessionDB()
		{
            isDirty = false;
        }

		internal bool isDirty { get; private set; }

		public int totalNumberOfSessions
		{
			get { return m_TotalNumberOfSessions; }
		}

		public void StartSession()
		{
			m_LastScoringSession = new ScoringSessionEntry();
            isDirty = true;
            m_TotalNumberOfSessions++;
		}

		internal void ResetToClean()
		{
			isDirty = false;
		}

		public void RegisterShoot(string barycentricZone, float x, float y, float z, string hitZone, int scoreEarned)
		{
			// A shot with no open session, such as the very first one, counts as a new session.
			if (m_LastScoringSession == null)
			{
				StartSession();
			}

            // The round is a struct copied into the list, storing the zone, coordinates, hit zone
            // and score exactly as given.
            var entry = new ScoringSessionEntry._Round
            {
                ballBarycentricRegionName = barycentricZone,
                ballBarycentricX = x,
                ballBarycentricY = y,
                ballBarycentricZ = z,
                hitZone = hitZone,
                score = scoreEarned
            };

			m_LastScoringSession.rounds.Add(entry);
			isDirty = true;
		}
	}

	[System.Serializable]
	internal class ScoringSessionEntry
	{
		/// <summary>
		/// A serializable value type for one shot. The save-file binder lists it along with its
		/// list and array types.
		/// </summary>
		[System.Serializable]
		internal struct _Round
		{
			public string hitZone;
			public int score;
			public string ballBarycentricRegionName;
			public float ballBarycentricX;
			public float ballBarycentricY;
			public float ballBarycentricZ;
		}

		public List<_Round> rounds = new List<_Round>();
	}
}
