/*
 * Owns one SocialService for its lifetime and swaps drivers into it; SetShareDriver takes the same
 * type that ShareDriverView.onDriverReady carries.
 */
using UnityEngine;

namespace LorriTra.Social
{
    public class SocialServiceView : MonoBehaviour
    {
        public SocialService Service { get { return m_Service; } }



        private SocialService m_Service = new SocialService();



        public void SetShareDriver(IShareDriver driver)
        {
            m_Service.ShareDriver = driver;
        }
    }
}
