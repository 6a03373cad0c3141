/*
 * Inspector front end for LoadLevelHandler. After deserialization it rebuilds the handler's
 * LoadingRules from the serialized rows, compiling the from and to patterns and packing levels,
 * prefabs and a loading screen id into one SceneLoadingConfiguration per row. On destroy it
 * disposes the handler and drops the reference.
 */
using System;
using System.Collections.Generic;
using static LorriTra.TypedUnityEvents;
using UnityEngine;
using LorriTra.SceneLoading.Internal;

namespace LorriTra.Routing
{
	public class LoadLevelHandlerView : Context.ContextInjectionBase<Internal.LoadLevelHandler>, ISerializationCallbackReceiver
    {
        [SerializeField] private _LoadingRules[] m_LoadingRules = new _LoadingRules[0];

        public void OnAfterDeserialize()
        {
			m_Instance.LoadingRules = m_Instance.LoadingRules ?? new List<Internal.LoadLevelHandler.LoadingRule> ();
			// Clearing first keeps repeated deserialization from duplicating rules.
			m_Instance.LoadingRules.Clear ();

			if (m_LoadingRules != null)
			{
				for (int i = 0; i < m_LoadingRules.Length; ++i)
				{
                    // Both patterns are compiled before anything else; an invalid or null pattern
                    // throws and stops the remaining rows.
                    System.Text.RegularExpressions.Regex toRegex = new System.Text.RegularExpressions.Regex(m_LoadingRules[i].toRegex);
                    System.Text.RegularExpressions.Regex fromRegex = new System.Text.RegularExpressions.Regex(m_LoadingRules[i].fromRegex);

                    SceneLoadingConfiguration configuration = new SceneLoadingConfiguration();
                    // Level names are optional; a null array adds no levels.
                    if (m_LoadingRules[i].levelNames != null)
                    {
                        for (int j = 0; j < m_LoadingRules[i].levelNames.Length; j++)
                            configuration.AddLevel(m_LoadingRules[i].levelNames[j]);
                    }
                    if (m_LoadingRules[i].prefabNames != null && m_LoadingRules[i].prefabPaths != null)
                    {
                        // Paths and names pair by index up to the shorter array: three paths and
                        // two names add two prefabs.
                        for (int j = 0; j < m_LoadingRules[i].prefabNames.Length && j < m_LoadingRules[i].prefabPaths.Length; j++)
                            configuration.AddPrefab(m_LoadingRules[i].prefabPaths[j], m_LoadingRules[i].prefabNames[j]);
                    }

                    configuration.SetLoadingScreenId(m_LoadingRules[i].loadingScreenId);

                    Internal.LoadLevelHandler.LoadingRule loadingRule = new Internal.LoadLevelHandler.LoadingRule {
                        fromRegex = fromRegex,
                        toRegex = toRegex,
                        configuration = configuration
                    };
				
					m_Instance.LoadingRules.Add (loadingRule);
				}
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
        /// Private serialized row, stored by Unity because of [Serializable] and the SerializeField
        /// on the array.
        /// </summary>
        [Serializable]
        struct _LoadingRules
        {
            public string fromRegex;
            public string toRegex;
            public string[] levelNames;
            public string[] prefabPaths;
            public string[] prefabNames;
            public string loadingScreenId;
        }
    }
}
