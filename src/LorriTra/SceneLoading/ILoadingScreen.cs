/*
 * Receives loading start, float progress updates and completion notifications.
 */
namespace LorriTra.SceneLoading
{
    public interface ILoadingScreen
    {
        void OnLoadingStarted();
        void OnLoadingProgress(float progress);
        void OnLoadingComplete();
    }
}
