/*
 * Unity component that holds the serialized trigger and property names and the mapping for a
 * loading screen, and pushes them into its logic object after deserialization.
 */
using LorriTra.SceneLoading.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace LorriTra.SceneLoading.VisualComponents
{
    public class LogicLoadingScreenView : LogicViewBase<LogicLoadingScreen>, ISerializationCallbackReceiver
    {
        [Header("Mapping")]
        [SerializeField] private MappingBase m_Mapping;

        [Header("Properties")]
        [SerializeField] private string m_OnLoadingStartedTrigger = "Started";
        [SerializeField] private string m_OnLoadingCompletedTrigger = "Completed";
        [SerializeField] private string m_OnLoadingProgressProperty = "Progress";

        public void OnAfterDeserialize()
        {
            Logic.OnLoadingCompletedTrigger = m_OnLoadingCompletedTrigger;
            Logic.OnLoadingProgressProperty = m_OnLoadingProgressProperty;
            Logic.OnLoadingStartedTrigger = m_OnLoadingStartedTrigger;

            // The explicit cast throws if the assigned mapping does not implement
            // IMappingLoadingScreen; a null mapping passes through as null.
            Logic.Mapping = (IMappingLoadingScreen)m_Mapping;
            // The back reference lets UnitySceneLoadingFactory.Destroy find this view's GameObject
            // from the logic object.
            Logic.Wrapper = this;
        }

        public void OnBeforeSerialize()
        {
        }
    }
}
