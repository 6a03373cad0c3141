/*
 * Passes loading-screen events to a mapping object and drives its Animator and progress displays
 * from them. Each event first calls the matching mapping method, then fires an animator trigger or
 * sets an animator float whose name comes from the string properties. Initialize and Dispose do
 * nothing, so Mapping holds all the state and must be set before any event arrives.
 */
using LorriTra.UI;
using UnityEngine;

namespace LorriTra.SceneLoading.VisualComponents
{
    public class LogicLoadingScreen : ILoadingScreen, ILogic
    {
        #region Public properties

        /// <summary>
        /// These name Animator parameters; a null or empty name turns that animator step off.
        /// </summary>
        public string OnLoadingStartedTrigger { get; set; }
        public string OnLoadingCompletedTrigger { get; set; }
        public string OnLoadingProgressProperty { get; set; }

        public object Wrapper { get; set; }
        
        public IMappingLoadingScreen Mapping { get; set; }

        #endregion
        #region ILogic

        public void Initialize()
        {
        }

        public void Dispose()
        {
        }

        #endregion
        #region ILoadingScreen

        /// <summary>
        /// Mapping must be set before this is called. An empty trigger name or a missing Animator
        /// skips the animation step.
        /// </summary>
        public void OnLoadingStarted()
        {
            Mapping.OnLoadingStarted();
            
            if (Mapping.Animator != null && !string.IsNullOrEmpty(OnLoadingStartedTrigger))
            {
                Mapping.Animator.SetTrigger(OnLoadingStartedTrigger);
            }
        }

        /// <summary>
        /// The same progress value goes to the mapping, the animator float and every progress
        /// display.
        /// </summary>
        public void OnLoadingProgress(float progress)
        {
            Mapping.OnLoadingProgress(progress);
            
            if (Mapping.Animator != null && !string.IsNullOrEmpty(OnLoadingProgressProperty))
            {
                Mapping.Animator.SetFloat(OnLoadingProgressProperty, progress); 
            }
            
            // A null ProgressDisplays array means only the mapping and the animator receive
            // progress.
            if(Mapping.ProgressDisplays != null)
            {
                for(int i = 0; i < Mapping.ProgressDisplays.Length; ++i)
                {
                    // The value is set before UpdateDisplay so each display redraws with the new
                    // progress.
                    Mapping.ProgressDisplays[i].value = progress;
                    Mapping.ProgressDisplays[i].UpdateDisplay();
                }
            }
        }

        public void OnLoadingComplete()
        {
            // As in the other two events, the mapping is told first and the completion trigger
            // fires after it.
            Mapping.OnLoadingComplete();
            
            if (Mapping.Animator != null && !string.IsNullOrEmpty(OnLoadingCompletedTrigger))
            {
                Mapping.Animator.SetTrigger(OnLoadingCompletedTrigger);
            }
        }

        #endregion
    }
}
