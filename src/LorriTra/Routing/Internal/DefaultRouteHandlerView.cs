/*
 * Inspector front end for DefaultRouteHandler. After Unity deserializes the rules, it rebuilds the
 * handler's runtime list, compiling each pattern into a Regex and wrapping the prefab and parent
 * settings in a UnityRouteHandlerViewFactory. On destroy it disposes the handler, which
 * unregisters it from the router.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LorriTra.Context;

namespace LorriTra.Routing.Internal
{
	public class DefaultRouteHandlerView : ContextInjectionBase<DefaultRouteHandler>, ISerializationCallbackReceiver
    {
        [SerializeField] private _RouteRule[] m_RouteRules = new _RouteRule[0];

        public void OnAfterDeserialize()
        {
			m_Instance.RouteRules = m_Instance.RouteRules ?? new List<DefaultRouteHandler._RouteRule>();
			// Clearing first keeps repeated deserialization from adding the rules twice.
			m_Instance.RouteRules.Clear();

            for(int i=0; i<m_RouteRules.Length; ++i)
            {
				// An invalid or null pattern makes the Regex constructor throw, and the rules
				// after it are not added.
				DefaultRouteHandler._RouteRule rule = new DefaultRouteHandler._RouteRule {
                    regex = new System.Text.RegularExpressions.Regex(m_RouteRules[i].regex),
                    regexParameters = m_RouteRules[i].regexParameters,
                    timeBeforeEffectiveDestroy = m_RouteRules[i].timeBeforeEffectiveDestroy,
                    viewFactory = new UnityRouteHandlerViewFactory
                    {
                        ParentPath = m_RouteRules[i].viewFactoryParentPath,
                        ParentTransform = m_RouteRules[i].viewFactoryParentTransform,
                        Prefab = m_RouteRules[i].viewFactoryPrefab,
                    },
                };

				m_Instance.RouteRules.Add (rule);
			}
        }

        public void OnBeforeSerialize()
        {

        }

        void OnDestroy()
        {
            m_Instance.Dispose();
            m_Instance = null;
        }

        /// <summary>
        /// Serialized form of a rule. Inside this class it hides DefaultRouteHandler._RouteRule, so
        /// the runtime type is written in full.
        /// </summary>
        [Serializable]
        public struct _RouteRule
        {
            public string regex;
            public string[] regexParameters;
			public int timeBeforeEffectiveDestroy;
            public Component viewFactoryPrefab;
            public string viewFactoryParentPath;
            public Transform viewFactoryParentTransform;
        }
    }
}
