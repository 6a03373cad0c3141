// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms): there is no
// social platform here, so the local user never signs in and scores are never posted.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private static readonly LocalUser s_LocalUser = new LocalUser();

        public static ILocalUser localUser
        {
            get { return s_LocalUser; }
        }

        // Answers false at once: there is no platform to post to.
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log("Social.ReportScore(" + score + ", " + board + "): no social platform, not posted");
            if (callback != null)
            {
                callback(false);
            }
        }

        public static void ShowLeaderboardUI()
        {
            Debug.Log("Social.ShowLeaderboardUI: no social platform, nothing shown");
        }

        private sealed class LocalUser : ILocalUser
        {
            private bool m_Authenticated;

            public bool authenticated
            {
                get { return m_Authenticated; }
            }

            // Sign-in fails at once: authenticated stays false and the callback gets false.
            public void Authenticate(Action<bool> callback)
            {
                Debug.Log("Social.localUser.Authenticate: no social platform, sign-in failed");
                m_Authenticated = false;
                if (callback != null)
                {
                    callback(m_Authenticated);
                }
            }
        }
    }
}
