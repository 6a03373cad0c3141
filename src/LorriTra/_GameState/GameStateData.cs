/*
 * The root object written to the save file, grouping the score, scoring-session, audio and
 * app-session stores. Each store starts as a new instance. After deserialization, any store field
 * that comes back null is recreated empty, so the internal getters return objects.
 */
namespace LorriTra._GameState
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
	public class GameStateData
	{
		private ScoreDB         m_ScoreDB = new ScoreDB();
		private ScoringSessionDB  m_ScoringSessionDB = new ScoringSessionDB();
		private AudioPrefs      m_Audio = new AudioPrefs();
		private AppSessionDB    m_AppSessions = new AppSessionDB();

        internal ScoreDB scores {
			get { return m_ScoreDB; }
		}

		internal ScoringSessionDB scoringSession {
			get { return m_ScoringSessionDB; }
		}

		internal AudioPrefs audio {
			get { return m_Audio; }
		}

		internal AppSessionDB appSessions {
			get { return m_AppSessions; }
		}

		[System.Runtime.Serialization.OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // if null - create new object
            m_Audio = m_Audio ?? new AudioPrefs();
            m_ScoreDB = m_ScoreDB ?? new ScoreDB();
            m_ScoringSessionDB = m_ScoringSessionDB ?? new ScoringSessionDB();
            m_AppSessions = m_AppSessions ?? new AppSessionDB();
        }
	}
}
