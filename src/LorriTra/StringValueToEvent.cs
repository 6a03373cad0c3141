/*
 * Matches a string against a list of regular expressions and sends the results to events. For each
 * matching definition it sends the whole value, then the positional groups, then the named groups,
 * and m_StopOnFirstMatch stops after the first definition that matches. Setting value alone only
 * stores it; Trigger or SetAndTrigger runs the matching.
 */
#pragma warning disable 0649, 0109
using System;
using UnityEngine;
using UnityEngine.Events;
using System.Text.RegularExpressions;

namespace LorriTra
{
    public class StringValueToEvent : MonoBehaviour
    {
        [Serializable]
        private class Definition
        {
            public string regexp;
            public TypedUnityEvents.StringEvent onEvent = new TypedUnityEvents.StringEvent();
            public TypedUnityEvents.StringEvent[] onGroups = new TypedUnityEvents.StringEvent[0];
            public NamedGroup[] onNamedGroup = new NamedGroup[0];

            [Serializable]
            public new class NamedGroup
            {
                public string namedGroup;
                public TypedUnityEvents.StringEvent onTrigger = new TypedUnityEvents.StringEvent();
            }
        }

        // Attributes
        [Header("Propertie")]
        [SerializeField] private bool m_StopOnFirstMatch;

        [Header("API")]
        [SerializeField] private string m_Value;

        [Header("Events")]
        [SerializeField] private Definition[] m_EventDefinitions = new Definition[0];

        // Properties
        public string value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }

        [Obsolete("User SetAndTrigger instead")]
        public void SetValue(string value)
        {
            SetAndTrigger(value);
        }

        public void SetAndTrigger(string value)
        {
            this.value = value;
            Trigger();
        }

        public new void Trigger()
        {
            // Null becomes empty so the patterns still run; a pattern such as "^$" then matches.
            m_Value = m_Value ?? string.Empty;
            for (int i = 0; i < m_EventDefinitions.Length; ++i)
            {
                // Patterns are compiled anew on every call and tried in definition order.
                Regex regex = new Regex(m_EventDefinitions[i].regexp);
                Match match = regex.Match(m_Value);
                if (match.Success)
                {
                    m_EventDefinitions[i].onEvent.Invoke(m_Value);
                    // Group 0 is the whole match, so onGroups[0] gets the matched text and
                    // onGroups[1] the first capture. With "^level/(?<id>\d+)$" and "level/12"
                    // these are "level/12" and "12". onGroups entries beyond the group count are
                    // not invoked.
                    for (int groupIndex = 0; groupIndex < match.Groups.Count && groupIndex < m_EventDefinitions[i].onGroups.Length; ++groupIndex)
                    {
                        m_EventDefinitions[i].onGroups[groupIndex].Invoke(match.Groups[groupIndex].Value);
                    }
                    for (int p = 0; p < m_EventDefinitions[i].onNamedGroup.Length; ++p)
                    {
                        // A name that is not in the pattern, or a group that took no part in the
                        // match, yields an unsuccessful group and is skipped.
                        Group group = match.Groups[m_EventDefinitions[i].onNamedGroup[p].namedGroup];
                        if (group.Success)
                        {
                            m_EventDefinitions[i].onNamedGroup[p].onTrigger.Invoke(group.Value);
                        }
                    }
                    if (m_StopOnFirstMatch)
                    {
                        break;
                    }
                }
            }
        }
    }
}
