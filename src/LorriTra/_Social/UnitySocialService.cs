/*
 * Signs the local user in to the platform social service at startup. On platforms other than
 * Android it always tries. On Android it tries only while the user is not signed in and no earlier
 * attempt has failed, since a failure sets a PlayerPrefs flag that this code never clears.
 */
namespace LorriTra._Social
{
	using UnityEngine;

    public class UnitySocialService : MonoBehaviour
    {
        private void Start()
        {
            if ((!Social.localUser.authenticated
                && Application.platform == RuntimePlatform.Android
                && PlayerPrefs.GetInt("UnitySocialService.OnAuthenticated.Failed", 0) == 0)
                || Application.platform != RuntimePlatform.Android)
            {
                Social.localUser.Authenticate(OnAuthenticated);
            }
        }

        private void OnAuthenticated(bool authenticated)
        {
            if (!authenticated)
            {
                PlayerPrefs.SetInt("UnitySocialService.OnAuthenticated.Failed", 1);
                Debug.LogWarning("Failed to authenticate to Social Platform");
            }
        }
    }
}
