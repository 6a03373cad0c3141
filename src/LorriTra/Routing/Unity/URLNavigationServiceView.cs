/*
 * Older component-based host for a Router, reached through the inherited Instance. It forwards
 * DeepLink and the navigation calls unchanged. Once injection has run, it pushes the serialized
 * history size and ignore patterns into the router.
 */
using System;
using System.Text.RegularExpressions;
using LorriTra.Context;
using LorriTra.Routing.Internal;
using UnityEngine;

namespace LorriTra.Routing.Unity
{
    [Obsolete("Insert IURLNavigationService in context with RouterDefinition")]
    public class URLNavigationServiceView : ViewBase<Router>
    {
        [Header("Properties")]
        [SerializeField] private int m_HistorySize = 20;
        [SerializeField] private string[] m_IgnoredDeeplink = { };



        public string DeepLink { get { return Instance.DeepLink; } set { Instance.DeepLink = value; } }


        public void GoToWithoutHistory(string url)
        {
            Instance.GoToWithoutHistory(url);
        }

        public void GoToPrevious(int historyGap)
        {
            Instance.GoToPrevious(historyGap);
        }

        public void GoTo(string url)
        {
            Instance.GoTo(url);
        }

        public void GoToDeepLinkOr(string defaultURL)
        {
            Instance.GoToDeepLinkOr(defaultURL);
        }


        /// <summary>
        /// Settings are applied only after base.OnInjected has run; a string that is not a valid
        /// regex makes the Regex constructor throw here.
        /// </summary>
        protected override void OnInjected()
        {
            base.OnInjected();
            Instance.HistorySize = m_HistorySize;
            var tmp = new Regex[m_IgnoredDeeplink.Length];
            for (int i = 0; i < tmp.Length; i++)
            {
                tmp[i] = new Regex(m_IgnoredDeeplink[i]);
            }
            Instance.IgnoredDeeplink = tmp;
        }
    }
}
