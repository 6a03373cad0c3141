/*
 * Loads named levels asynchronously, reporting float progress through one callback and completion
 * through another.
 */
using System;
using System.Collections.Generic;

namespace LorriTra.SceneLoading.Internal
{
    public interface IAsyncLevelLoader
    {
        void LoadLevelAsync(IEnumerable<string> levelNames, Action<float> progressHandler, Action completionHandler);
    }
}
