/*
 * Exposes a Router to Unity scenes. Whenever Unity deserializes this component, the serialized
 * history size and ignore patterns are copied into the instance. DeepLink and the Go methods
 * forward to the instance unchanged.
 */
using System.Linq;
using System.Text.RegularExpressions;
using LorriTra.Context;
using LorriTra.Routing.Internal;
using UnityEngine;

namespace LorriTra.Routing.Unity
{
    public class RouterDefinition : ContextDefinitionBase<Router, IRouter>, ISerializationCallbackReceiver
    {
        [Header("Properties")]
        [SerializeField] private int m_HistorySize = 20;
        [SerializeField] private string[] m_IgnoredDeeplink = { };



        public void OnAfterDeserialize()
        {
            m_Instance.HistorySize = m_HistorySize;
            // Each string is compiled as a regex pattern; an invalid pattern makes the Regex
            // constructor throw during deserialization.
            m_Instance.IgnoredDeeplink = m_IgnoredDeeplink.Select(s => new Regex(s)).ToArray();
        }

        public void OnBeforeSerialize()
        {
        }


        /// <summary>
        /// After this the instance is null, so any forwarding call made later throws.
        /// </summary>
        private void OnDestroy()
        {
            m_Instance.Dispose();
            m_Instance = null;
        }


        public string DeepLink { get { return m_Instance.DeepLink; } set { m_Instance.DeepLink = value; } }


        public void GoToWithoutHistory(string url)
        {
            m_Instance.GoToWithoutHistory(url);
        }

        public void GoToPrevious(int historyGap)
        {
            m_Instance.GoToPrevious(historyGap);
        }

        public void GoTo(string url)
        {
            m_Instance.GoTo(url);
        }

        public void GoToDeepLinkOr(string defaultURL)
        {
            m_Instance.GoToDeepLinkOr(defaultURL);
        }
    }
}
