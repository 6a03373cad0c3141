/*
 * Accumulates the app's total running time in whole seconds, measured with
 * Time.realtimeSinceStartup. EndSession folds the elapsed time into the stored total, restarts the
 * clock and marks the object dirty for saving. totalUpTime also adds the time of the session that
 * is still open.
 */
namespace LorriTra._GameState
{
	using UnityEngine;

	[System.Serializable]
	internal class AppSessionDB : IAppSessionDB
    {
		private int m_TotalUpTime;

		public AppSessionDB()
		{
            isDirty = false;
        }

        internal bool isDirty { get; private set; }

        public int totalUpTime
		{
			get { return m_TotalUpTime + Mathf.FloorToInt(Time.realtimeSinceStartup - m_StartSessionDate); }
		}

		public void StartSession()
		{
			m_StartSessionDate = Time.realtimeSinceStartup;
		}

		public void EndSession()
		{
			isDirty = true;
			m_TotalUpTime += Mathf.FloorToInt(Time.realtimeSinceStartup - m_StartSessionDate);
			m_StartSessionDate = Time.realtimeSinceStartup;
		}

		internal void ResetToClean()
		{
			isDirty = false;
		}

		private float m_StartSessionDate;
	}
}
