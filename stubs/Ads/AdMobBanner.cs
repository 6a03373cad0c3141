// Stand-in for the AdMob banner component: there is no ad network here, so a requested banner
// never loads and is never shown; onShow is raised only when a loaded banner is shown.
using UnityEngine;
using UnityEngine.Events;

namespace LorriTra
{
    public class AdMobBanner : Banner
    {
        public UnityEvent onShow = new UnityEvent();

        private bool m_Loaded;
        private bool m_Shown;

        public override void RequestBanner()
        {
            // No ad network answers the request, so the banner stays unloaded.
            m_Loaded = false;
            Debug.Log("AdMobBanner: no ad network, no banner loaded");
        }

        public override void ShowOrHideBanner(bool show)
        {
            if (!show)
            {
                m_Shown = false;
                return;
            }
            if (!m_Loaded)
            {
                RequestBanner();
            }
            if (m_Loaded && !m_Shown)
            {
                m_Shown = true;
                onShow.Invoke();
            }
        }

        public override void DestroyBanner()
        {
            m_Loaded = false;
            m_Shown = false;
        }
    }
}
