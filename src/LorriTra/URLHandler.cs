/*
 * Shows a view and fires events for URLs published on the "URLNavigationService" string channel.
 * While enabled it subscribes to the channel, and it can replay the channel's last value when
 * enabled. Each URL is deferred to the next main-thread update and then tried against the handled
 * patterns. The first match creates the view if needed, hands it the match groups and fires the
 * group events; no match removes or hides the view and fires onNoURLHandled.
 */
#pragma warning disable 0649
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;

namespace LorriTra
{
    public class URLHandler : MonoBehaviour
    {
        [Serializable]
        public class URLMatchEvent
        {
            public string namedGroup = string.Empty; // Definition
            public TypedUnityEvents.StringEvent onTrigger = new TypedUnityEvents.StringEvent();
        }

        // Attributes
        [Header("URL")]
        [SerializeField]
        [Obsolete("Use m_HandledRegexps instead")]
        private string m_regexp;
        [SerializeField] private string[] m_HandledRegexps = new string[0];

        [Header("PrefabView")]
        [SerializeField] private LorriTra.Routing.Unity.URL2View m_ViewPrefab;
        [SerializeField] private bool m_HandlePreviousURLOnEnable = true;
        [SerializeField] private string m_ParentPath = string.Empty;
        [SerializeField] private float m_DestructionDelay = 0.3f;
        [SerializeField] private bool m_DoNotDestroy;

        [Header("Events")]
        public TypedUnityEvents.StringEvent[] onURLHandled = new TypedUnityEvents.StringEvent[0];
        public URLMatchEvent[] onURLGroupHandled = new URLMatchEvent[0];
        public UnityEvent onNoURLHandled = new UnityEvent();

        private LorriTra.MessageBus.IMessageBusChannel<string> m_StringMsgBusChannel;

        private LorriTra.Routing.Unity.URL2View m_ViewInstance;

        // Injections (for test)
        public static System.Func<UnityEngine.Object, UnityEngine.Object> InstantiatePrefab = UnityEngine.Object.Instantiate;

        // Internal
        public void OnURL(string url)
        {
            Action handleURLAction = () =>
            {
                PerformOnURL(url);
            };

            // Handling is deferred to the next main-thread update, so the component may already be
            // destroyed when PerformOnURL runs.
            UnitySchedulerServiceView.Service.ScheduleOnceNextUpdateOnMainThread(handleURLAction);
        }

        // Properties
        public LorriTra.Routing.Unity.URL2View ViewInstance { get { return m_ViewInstance; } }

        // Monobehaviour
        void OnEnable()
        {
            m_StringMsgBusChannel = SingletonServiceView<LorriTra.MessageBus.IMessageBusService, LorriTra.MessageBus.MessageBusService, LorriTra.MessageBus.MessageBusServiceView>.Instance.Service.GetTypedChannel<string>("URLNavigationService");
            m_StringMsgBusChannel.Subscribe(OnURL);

            // Replaying the last value lets a handler enabled after navigation still react to the
            // current URL.
            if (m_HandlePreviousURLOnEnable && m_StringMsgBusChannel.HasLastValue)
            {
                OnURL(m_StringMsgBusChannel.LastValue);
            }
        }

        void OnDisable()
        {
            // URLs scheduled before the component was disabled still run.
            m_StringMsgBusChannel.Unsubscribe(OnURL);
        }

        // Context Menu functions
        [ContextMenu("Instantiate View")]
        private void InstantiateView()
        {
            // This method can also be run from the context menu. The clone is named after the
            // prefab with " (view)" appended.
            m_ViewInstance = InstantiatePrefab(m_ViewPrefab) as LorriTra.Routing.Unity.URL2View;
            m_ViewInstance.name = m_ViewPrefab.name + " (view)";

            Transform parent = transform;
            // GameObject.Find sees only active objects. When m_ParentPath is empty or finds
            // nothing, the view is parented to this object.
            if (!string.IsNullOrEmpty(m_ParentPath))
            {
                GameObject gameObjetcParent = GameObject.Find(m_ParentPath);
                if (gameObjetcParent != null)
                {
                    parent = gameObjetcParent.transform;
                }
            }

            // Passing false keeps the local values, so the clone is placed relative to its new
            // parent.
            m_ViewInstance.transform.SetParent(parent, false);

            // Full size rect transform
            RectTransform rectTransform = m_ViewInstance.transform as RectTransform;
            // Anchors from 0 to 1 with a zero size delta stretch the rect over its parent, and z
            // is then reset to 0. Views without a RectTransform only get the scale reset below.
            if (rectTransform != null)
            {
                rectTransform.anchorMin = Vector2.zero;
                rectTransform.anchorMax = Vector2.one;
                rectTransform.sizeDelta = Vector2.zero;
                rectTransform.anchoredPosition = Vector2.one * 0.5f;
                rectTransform.localPosition = new Vector3(rectTransform.localPosition.x, rectTransform.localPosition.y, 0f);
            }
            m_ViewInstance.transform.localScale = Vector3.one;      
        }

        // Helpers
        private void PerformOnURL(string url)
        {
            // Unity's == reports a destroyed component as null, which can happen between
            // scheduling and running.
            if (this == null)
            {
                return;
            }

            #pragma warning disable 0618
            // When the legacy single pattern is set, Union appends it after m_HandledRegexps and
            // drops duplicate patterns. Patterns are tried in that order.
            var regexps = string.IsNullOrEmpty(m_regexp) ? m_HandledRegexps : m_HandledRegexps.Union(new string[] { m_regexp });
            #pragma warning restore 0618
            bool handled = false;
            foreach (var regexp in regexps)
            {
                Regex regex = new Regex(regexp);
                Match match = regex.Match(url);
                if (match.Success)
                {
                    // Instantiate if needed
                    if (m_ViewInstance == null && m_ViewPrefab != null)
                    {
                        // OnInstantiated runs only on a freshly created instance; later matches
                        // reuse that instance.
                        InstantiateView();
                        m_ViewInstance.OnInstantiated();
                    }

                    // Give the Groups to the ViewInstance
                    if (m_ViewInstance != null)
                    {
                        m_ViewInstance.SetAndTrigger(match.Groups);
                    }

                    // Trigger non-named
                    for (int groupIndex = 0; groupIndex < onURLHandled.Length && groupIndex < match.Groups.Count; ++groupIndex)
                    {
                        // Index 0 is the whole match: pattern "^shop/(\w+)" on "shop/hats" sends
                        // "shop/hats" to onURLHandled[0] and "hats" to onURLHandled[1].
                        onURLHandled[groupIndex].Invoke(match.Groups[groupIndex].Value);
                    }
                    
                    // Trigger named behaviours
                    for (int p = 0; p < onURLGroupHandled.Length; ++p)
                    {
                        // A name absent from the pattern gives an unsuccessful group, so its event
                        // is skipped.
                        Group group = match.Groups[onURLGroupHandled[p].namedGroup];
                        if (group.Success)
                        {
                            onURLGroupHandled[p].onTrigger.Invoke(group.Value);
                        }
                    }
                    handled = true;
                    // Only the first matching pattern is handled.
                    break; // URL handled
                }
            }

            if (!handled)
            {
                if (m_ViewInstance != null)
                {
                    if (!m_DoNotDestroy)
                    {
                        m_ViewInstance.BeforeDestroy(); // Informing everything is destroyed
                        // Destroy waits m_DestructionDelay seconds, but the reference is cleared
                        // at once, so a match arriving during the delay creates a new view.
                        Destroy(m_ViewInstance.gameObject, m_DestructionDelay);
                        m_ViewInstance = null;
                    }
                    else
                    {
                        // With m_DoNotDestroy set, the view stays hidden and is reused by the next
                        // match.
                        m_ViewInstance.Hide();
                    }
                }

                // This event fires whether or not a view existed.
                onNoURLHandled.Invoke();
            }
        }
    }
}
