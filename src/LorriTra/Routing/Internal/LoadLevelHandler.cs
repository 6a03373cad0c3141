/*
 * Loads scenes in response to URL messages. After injection it subscribes to the string channel
 * "URLNavigationService" and checks each URL against LoadingRules in list order. The first rule
 * whose from pattern matches the channel's last value and whose to pattern matches the URL loads
 * its scene configuration, and Dispose unsubscribes.
 */
using LorriTra.Context;
using LorriTra.MessageBus;
using LorriTra.SceneLoading;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace LorriTra.Routing.Internal
{
    public class LoadLevelHandler : IContextInjectionHandler, IDisposable
    {
        public struct LoadingRule
        {
            public Regex fromRegex;
            public Regex toRegex;
            public ISceneLoadingConfiguration configuration;
        }

        [Inject] private IMessageBusService MessageBus { get; set; }
        [Inject] private ISceneLoadingService SceneLoading { get; set; }

        private IMessageBusChannel<string> m_URLTriggered;

        // Properties
        public List<LoadingRule> LoadingRules { get; set; }

        // Internal
        public void OnAllPropertiesInjected()
        {
            m_URLTriggered = MessageBus.GetTypedChannel<string>("URLNavigationService");
            m_URLTriggered.Subscribe(OnURL);
        }

        // Interface
        public void Dispose()
        {
            // A second Dispose, or one made before injection, finds the channel null and does
            // nothing.
            if (m_URLTriggered != null)
            {
                m_URLTriggered.Unsubscribe(OnURL);
                m_URLTriggered = null;
            }
        }

        // Helpers
        private void OnURL(string url)
        {
            if (LoadingRules == null)
            {
                return;
            }

            // The from value is whatever the channel reports as its last value when the callback
            // runs, or empty when it has none. A from pattern such as ".*" therefore also matches
            // at startup.
            string from = m_URLTriggered.HasLastValue ? m_URLTriggered.LastValue : string.Empty;
            foreach (LoadingRule rule in LoadingRules)
            {
                if (rule.fromRegex.Match(from).Success && rule.toRegex.Match(url).Success)
                {
                    SceneLoading.LoadScene(rule.configuration);
                    // Only the first matching rule loads a scene.
                    break;
                }
            }
        }
    }
}
