/*
 * Builds a fixed-length top-scores table and a total. Awake hides the template and clones it
 * m_NumberOfItems times under the content transform. Start fills each clone from the saved scores,
 * best first, and writes their sum to the total text.
 */
namespace LorriTra
{
	using LorriTra._GameState;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;

	public class TopScoresList : MonoBehaviour
	{
		[SerializeField]
		private TopScoreListItem m_Template;

		[SerializeField]
		private Transform m_Content;

		[SerializeField]
		private Text m_TotalText;

		[SerializeField]
		private int m_NumberOfItems = 10;

		[SerializeField]
		private bool m_ShowLastScore = false;

		[SerializeField]
		private string m_TotalFormat = "{0}";

		private bool m_DisplayedLatestScore;
		private List<TopScoreListItem> m_ItemInstances = new List<TopScoreListItem>();

		private void Awake()
        {
            if (m_Template)
            {
                m_Template.gameObject.SetActive(false);

                if (m_Content)
                {
                    // Rows are created up front, so the table length depends only on
                    // m_NumberOfItems and not on how many scores exist.
                    for (int index = 0; index < m_NumberOfItems; index++)
                    {
                        var itemInstance = Instantiate(m_Template);

                        m_ItemInstances.Add(itemInstance);

                        itemInstance.transform.SetParent(m_Content, false);
                        itemInstance.gameObject.SetActive(true);
                    }
                }
            }
        }

        private void Start()
        {
            int totalSum = 0;

			// With no stored score, the rows are left unfilled and the total shows 0.
			if (GameState.scores.hasHighScore)
			{
				List<IScore> scores = new List<IScore>();
				GameState.scores.GetOrderedScores(m_NumberOfItems, scores);

				// Every row is filled, even past the number of stored scores. Rows with no score
				// get 0, which also adds nothing to the total.
				for (int itemIndex = 0; itemIndex < m_ItemInstances.Count; itemIndex++)
				{
					var item = m_ItemInstances[itemIndex];
					var itemScore = itemIndex < scores.Count ? scores[itemIndex].score : 0;

					item.rank = itemIndex + 1;
					item.score = itemScore;
					// Rank 1 is index 0, so rows with odd ranks get the even sprite.
					item.isEven = (itemIndex & 1) == 0;

					// Only the first row whose value equals the last registered score is marked.
					// Equal scores are inserted after older equal ones, so when values repeat the
					// topmost copy is highlighted.
					if (m_ShowLastScore && (itemScore == GameState.scores.lastScore) && !m_DisplayedLatestScore)
					{
						item.isLatestScore = true;
						m_DisplayedLatestScore = true;
					}
					else
					{
						item.isLatestScore = false;
					}

					totalSum += itemScore;
				}
			}

			if (m_TotalText)
			{
				m_TotalText.text = string.Format(m_TotalFormat, totalSum);
			}
        }
    }
}
