/*
 * Displays one row of a score table: a rank, a score and a background sprite. Setting rank, score
 * or isEven re-enables the component. Its next Update writes the formatted texts and the sprite,
 * then disables itself, so the row redraws once per change rather than every frame. Setting
 * isLatestScore does not re-enable it, so that change only shows after another setter has run.
 */
namespace LorriTra
{
	using UnityEngine;
	using UnityEngine.UI;

    public class TopScoreListItem : MonoBehaviour
	{
		[SerializeField]
		private Text		m_ScoreText;

		[SerializeField]
		private Text		m_RankText;

		[SerializeField]
		private Image		m_BackgroundImage;

		/// <summary>
		/// These are composite format strings where index 0 receives the value; for example, rank 3
		/// with the default rank format shows "3.".
		/// </summary>
		[SerializeField]
		private string		m_ScoreFormat = "{0}";

		[SerializeField]
        private string		m_RankFormat = "{0}.";

		[SerializeField]
		private Sprite      m_EvenBackgroundSprite;

		[SerializeField]
		private Sprite      m_OddBackgroundSprite;

		[SerializeField]
		private Sprite      m_LatestScoreBackgroundSprite;

        private int m_Rank;
		private int m_Score;
		private bool m_IsEven;
		private bool m_IsLatestScore;

        public int rank
        {
            get
            {
                return m_Rank;
            }
            set
            {
                m_Rank = value;
                enabled = true;
            }
        }

		public int score
		{
			get
			{
				return m_Score;
			}
			set
			{
				m_Score = value;
				enabled = true;
			}
		}

		public bool isEven
        {
            get
            {
                return m_IsEven;
            }
            set
            {
                m_IsEven = value;
                enabled = true;
            }
        }

		public bool isLatestScore
		{
			get { return m_IsLatestScore; }
			set { m_IsLatestScore = value; }
		}

		private void Update()
		{
			if (m_ScoreText)
			{
				m_ScoreText.text = string.Format(m_ScoreFormat, score);
			}

			if (m_RankText)
			{
                m_RankText.text = string.Format(m_RankFormat, rank);
			}

			if (m_BackgroundImage)
			{
				// The latest-score sprite takes precedence over the even and odd alternation.
				if (isLatestScore)
				{
					m_BackgroundImage.sprite = m_LatestScoreBackgroundSprite;
				}
				else
				{
					m_BackgroundImage.sprite = isEven? m_EvenBackgroundSprite : m_OddBackgroundSprite;
				}
			}

			// Disabling here stops Update until the next setter call turns the component back on.
			enabled = false;
		}
    }
}
