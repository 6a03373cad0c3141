/*
 * Holds the serialized settings for the scene loading service and copies them into the service
 * instance each time Unity deserializes this object. The named list of loading screen prefabs
 * becomes the service's factory dictionary, and the destroy delay is passed on as is.
 */
using LorriTra.SceneLoading.Internal;
using LorriTra.SceneLoading.VisualComponents;
using UnityEngine;
using LorriTra.Context;
using System.Collections.Generic;

namespace LorriTra.SceneLoading.Unity
{
    public class SceneLoadingServiceDefinition : ContextDefinitionBase<Internal.SceneLoadingService, ISceneLoadingService>, ISerializationCallbackReceiver
    {
        #region Inner class

        [System.Serializable]
        private struct _LoadingScreenFactory
        {
            public string name;
            public LogicLoadingScreenView prefab;
        }

        #endregion
        #region Serialized properties

        [SerializeField] private _LoadingScreenFactory[] m_LoadingScreenPrefabs = new _LoadingScreenFactory[0];
        [SerializeField] private float m_LoadingScreenDelayBeforeDestroy = 0.5f;

        #endregion
        #region Unity events

        public void OnAfterDeserialize()
        {
            m_Instance.LoadingScreenFactories = m_Instance.LoadingScreenFactories ?? new Dictionary<string, IFactory<ILoadingScreen>>();
            // The dictionary is emptied and refilled rather than added to, so entries removed from
            // the serialized array do not remain.
            m_Instance.LoadingScreenFactories.Clear();

            for(int i = 0; i < m_LoadingScreenPrefabs.Length; ++i)
			{
                // Entries are stored by indexer, so when two entries share a name the later one
                // wins instead of throwing.
                m_Instance.LoadingScreenFactories[m_LoadingScreenPrefabs[i].name] = new UnitySceneLoadingFactory(m_LoadingScreenPrefabs[i].prefab);
            }

            m_Instance.LoadingScreenDelayBeforeDestroy = m_LoadingScreenDelayBeforeDestroy;
        }

        public void OnBeforeSerialize()
        {
        }
        
        #endregion
    }
}
