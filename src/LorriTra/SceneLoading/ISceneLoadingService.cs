/*
 * Scene loading is described by a fluent configuration and then run. Each configuration setter
 * returns the configuration, so calls can be chained. The expected order is NewConfiguration, then
 * the chained setters, then LoadScene, which returns an RSG promise.
 */
using RSG;

namespace LorriTra.SceneLoading
{
    public interface ISceneLoadingConfiguration
    {
        ISceneLoadingConfiguration SetLoadingScreenId(string loadingScreenId);

        ISceneLoadingConfiguration AddLevel(string levelName);
        ISceneLoadingConfiguration AddPrefab(string path, string prefabId);
    }

    public interface ISceneLoadingService
    {
        IPromise LoadScene(ISceneLoadingConfiguration configuration);
        ISceneLoadingConfiguration NewConfiguration();
    }
}
