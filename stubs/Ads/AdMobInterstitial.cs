// Stand-in for the AdMob interstitial component: there is no ad network here, so Load finds no
// ad and Show has nothing to show; onShow is raised only when a loaded interstitial is shown.
using UnityEngine;
using UnityEngine.Events;

namespace LorriTra
{
    public class AdMobInterstitial : Interstitial
    {
        public UnityEvent onShow = new UnityEvent();

        private bool m_Loaded;

        public override void Load()
        {
            // No ad network answers the request, so nothing is loaded.
            m_Loaded = false;
            Debug.Log("AdMobInterstitial: no ad network, no interstitial loaded");
        }

        public override void Show()
        {
            if (!m_Loaded)
            {
                Debug.Log("AdMobInterstitial: no interstitial loaded, nothing shown");
                return;
            }
            // A shown interstitial is used up.
            m_Loaded = false;
            onShow.Invoke();
        }
    }
}
