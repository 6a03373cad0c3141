/*
 * Unity component that hosts an ImageService, copies its inspector settings onto it, and re-raises
 * the service's completion event as a serializable UnityEvent so handlers can be wired in the
 * inspector.
 */
using UnityEngine;
using UnityEngine.Events;

namespace LorriTra.UI
{
    using Context;

    public class ImageServiceView : ViewBase<ImageService>
    {
        [SerializeField]
        private string m_ProjectId;
        [Header("Properties")]
        [SerializeField]
        private int m_DefaultExpirationDuration = 1209600; // 2 Weeks
        [SerializeField]
        private int m_MaxCacheSize = 100000000; // 100MB
        /// <summary>
        /// In seconds; the wait between the service's expiration passes.
        /// </summary>
        [SerializeField]
        private int m_CheckExpirationDateDelay = 120; // 2 Minutes


        [Header("Events")]
        public GetTexture2DFromURLCompleteEvent onGetTexture2DFromURLComplete = new GetTexture2DFromURLCompleteEvent();

        public ImageService Service { get { return Instance; } }

        #region Editor Commands
        /// <summary>
        /// Available from the component's context menu in the editor.
        /// </summary>
        [ContextMenu("Clear Cache")]
        private void ClearCache()
        {
            Instance.ClearCache();
        }
        #endregion

        #region Lifetime Events
        /// <summary>
        /// Pairs with the removal in OnUninjected, so the forwarding handler is attached only while
        /// the view is injected.
        /// </summary>
        protected override void OnInjected()
        {
            base.OnInjected();
            Instance.GetTexture2DFromURLComplete += m_Service_GetTexture2DFromURLComplete;
        }

        protected override void OnUninjected()
        {
            base.OnUninjected();
            Instance.GetTexture2DFromURLComplete -= m_Service_GetTexture2DFromURLComplete;
        }

        protected override void SetInstanceProperties()
        {
            base.SetInstanceProperties();

            Instance.ProjectId = m_ProjectId;
            Instance.DefaultExpirationDuration = m_DefaultExpirationDuration;
            Instance.CheckExpirationDateDelay = m_CheckExpirationDateDelay;
        }
        #endregion

        #region Service Events
        private void m_Service_GetTexture2DFromURLComplete(object sender, ImageService.GetTexture2DFromURLCompleteArgs e)
        {
            onGetTexture2DFromURLComplete.Invoke(e);
        }
        #endregion

        /// <summary>
        /// A closed generic subclass, so Unity can serialize the event and show it in the
        /// inspector.
        /// </summary>
        [System.Serializable]
        public class GetTexture2DFromURLCompleteEvent : UnityEvent<ImageService.GetTexture2DFromURLCompleteArgs> { }
    }
}
