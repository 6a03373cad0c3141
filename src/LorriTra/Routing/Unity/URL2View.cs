/*
 * Receives the groups of a URL match and passes them to UnityEvents. Positional groups go to
 * onParameters, named groups go to onURLGroupMatch, and onTriggerComplete fires last. A hidden
 * flag makes a trigger reshow a view that was hidden earlier. The remaining lifecycle methods only
 * raise their events.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;

namespace LorriTra.Routing.Unity
{
    public class URL2View: MonoBehaviour
    {
        /// <summary>
        /// Starts false, so the first Trigger does not call Show.
        /// </summary>
        private bool m_IsHidden;

        public UnityEvent onAwake = new UnityEvent();
        public TypedUnityEvents.StringEvent onURL = new TypedUnityEvents.StringEvent();
        public TypedUnityEvents.StringEvent[] onParameters = { };
        public URLHandler.URLMatchEvent[] onURLGroupMatch = { };
        public UnityEvent onTriggerComplete = new UnityEvent();
        public UnityEvent onDestroy = new UnityEvent();
        public UnityEvent onShow = new UnityEvent();
        public UnityEvent onHide = new UnityEvent();
        
        public void OnInstantiated()
        {
            onAwake.Invoke();
        }

        public void BeforeDestroy()
        {
            onDestroy.Invoke();
        }

        public void SetAndTrigger(GroupCollection matchGroup)
        {
            Trigger(matchGroup);
        }

        public void Trigger(GroupCollection matchGroup)
        {
            if (m_IsHidden)
            {
                Show();
            }

            // Group 0 is the whole match, so onParameters[0] gets the full matched text. For
            // example, ^/user/(?<id>\d+)$ on /user/42 sends /user/42 and then 42. Extra entries on
            // either side are ignored.
            for (int i = 0; (i < matchGroup.Count) && (i < onParameters.Length); i++)
            {
                onParameters[i].Invoke(matchGroup[i].Value);
            }

            for (int i = 0; i < onURLGroupMatch.Length; i++)
            {
                // An unknown group name yields a failed group, so its event is skipped rather than
                // throwing.
                var group = matchGroup[onURLGroupMatch[i].namedGroup];
                if (group.Success)
                {
                    onURLGroupMatch[i].onTrigger.Invoke(group.Value);
                }
            }

            onTriggerComplete.Invoke();
        }

        public void Show()
        {
            onShow.Invoke();
            m_IsHidden = false;
        }

        public void Hide()
        {
            onHide.Invoke();
            m_IsHidden = true;
        }
    }
}
