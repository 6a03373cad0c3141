/*
 * Posts scores to the platform leaderboards through Unity's Social API. One scene instance
 * registers itself as the static instance in Awake. In Start it copies the Android or iOS
 * leaderboard IDs set in the inspector into the active IDs; on other platforms the active IDs stay
 * empty. The static Report methods do nothing until both steps have run with a non-empty ID, and
 * they only log a warning when the platform reports failure.
 */
namespace LorriTra
{
	using UnityEngine;
	using UnityEngine.SocialPlatforms;

    public class Leaderboard : MonoBehaviour
    {
        [SerializeField]
        private string m_AndroidScoreLeaderboardId = string.Empty;

        [SerializeField]
        private string m_AndroidCumulatedScoreLeaderboardId = string.Empty;

        [SerializeField]
        private string m_iOSScoreLeaderboardId = string.Empty;

        [SerializeField]
        private string m_iOSCumulatedScoreLeaderboardId = string.Empty;

        /// <summary>
        /// The active IDs are chosen in Start. They stay empty on any platform other than Android
        /// and iPhone, which turns reporting off.
        /// </summary>
        private string m_ScoreLeaderboardId = string.Empty;

        private string m_CumulatedScoreLeaderboardId = string.Empty;

        /// <summary>
        /// Posts to the best-score board. A call before Awake, or while no active ID is set, is
        /// dropped without any log.
        /// </summary>
        public static void ReportScore(int score)
        {
            if (s_Instance != null && !string.IsNullOrEmpty(s_Instance.m_ScoreLeaderboardId))
            {
                UnityEngine.Social.ReportScore(score, s_Instance.m_ScoreLeaderboardId, success =>
                {
                    if (!success)
                    {
                        Debug.LogWarning("Failed to post score to Score Leaderboard");
                    }
                });
            }
        }

        /// <summary>
        /// Posts to the cumulated-score board, with the same silent drop when there is no instance
        /// or ID.
        /// </summary>
        public static void ReportCumulatedScore(int score)
        {
            if (s_Instance != null && !string.IsNullOrEmpty(s_Instance.m_CumulatedScoreLeaderboardId))
            {
                UnityEngine.Social.ReportScore(score, s_Instance.m_CumulatedScoreLeaderboardId, success =>
                {
                    if (!success)
                    {
                        Debug.LogWarning("Failed to post score to CumulatedScore Leaderboard");
                    }
                });
            }
        }

        /// <summary>
        /// The last Leaderboard to wake replaces any earlier one as the target of the static calls.
        /// </summary>
        private void Awake()
        {
            s_Instance = this;
        }

        private void Start()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    {
                        m_CumulatedScoreLeaderboardId = m_AndroidCumulatedScoreLeaderboardId;
                        m_ScoreLeaderboardId = m_AndroidScoreLeaderboardId;
                        break;
                    }

                case RuntimePlatform.IPhonePlayer:
                    {
                        m_CumulatedScoreLeaderboardId = m_iOSCumulatedScoreLeaderboardId;
                        m_ScoreLeaderboardId = m_iOSScoreLeaderboardId;
                        break;
                    }

                default:
                    {
                        break;
                    }
            }
        }

        private static Leaderboard s_Instance = null;
    }
}
