/*
 * Loading-screen mapping with an Animator, float progress displays, and the start, progress and
 * completion callbacks.
 */
using UnityEngine;

namespace LorriTra.SceneLoading.VisualComponents
{
    public interface IMappingLoadingScreen
    {
        Animator Animator { get; }
        IValueDisplayLogic<float>[] ProgressDisplays { get; }

        void OnLoadingStarted();
        void OnLoadingProgress(float progress);
        void OnLoadingComplete();
    }
}
