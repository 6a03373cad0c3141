/*
 * Makes a Button open the platform leaderboard UI. On click, a local user who is not signed in is
 * first asked to sign in. The result goes to GameState so that a pending score can be sent, and
 * the leaderboard opens only if sign-in succeeded.
 */
namespace LorriTra
{
	using LorriTra._GameState;
	using UnityEngine;
	using UnityEngine.Events;
	using UnityEngine.SocialPlatforms;
	using UnityEngine.UI;

    [RequireComponent(typeof(Button))]
    public class OpenSocialLeaderboardButton : MonoBehaviour
	{
		private Button m_Button;

		private void Awake()
		{
			m_Button = GetComponent<Button>();
		}

		private void OnEnable()
		{
			if (m_Button)
			{
				m_Button.onClick.AddListener(OnClick);
			}
		}

		private void OnDisable()
		{
			if (m_Button)
			{
				m_Button.onClick.RemoveListener(OnClick);
			}
		}

		private void OnClick()
		{
			if (!UnityEngine.Social.localUser.authenticated)
			{
				UnityEngine.Social.localUser.Authenticate(success => 
                {
                    GameState.OnSocialUserAuthenticated(success);

					if (success)
					{
						UnityEngine.Social.ShowLeaderboardUI();
					}
				});
			}
			else
			{
				UnityEngine.Social.ShowLeaderboardUI();
			}
		}
	}
}
