/*
 * Loads scenes one after another through Unity's asynchronous scene loading, in a coroutine
 * started on the scheduler. Each frame it reports the lower of the real progress and the elapsed
 * share of a minimum loading time, so progress cannot run ahead of that time. After the last scene
 * it reports time-based progress until the minimum time has passed, then calls the completion
 * handler. Dispose stops the coroutine at its next frame without calling that handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace LorriTra.SceneLoading.Internal
{
    public sealed class UnityAsyncLevelLoader : IAsyncLevelLoader
    {
        public UnityAsyncLevelLoader()
        {
            
        }

        public float MinimumLoadingTime{ get; set; }

		public void LoadLevelAsync(IEnumerable<string> levelNames, Action<float> progressHandler, Action completionHandler)
		{
		    Scheduler.StartCoroutine(LoadLevelAsync_Coroutine(levelNames, progressHandler, completionHandler));
		}
		
		private bool m_IsDisposed = false;
		public void Dispose()
		{
		    m_IsDisposed = true;
		}

		private IEnumerator LoadLevelAsync_Coroutine(IEnumerable<string> levelNames, Action<float> progressHandler, Action completionHandler)
        {

            float startTime = Clock.time;
            float minimumEndTime = startTime + MinimumLoadingTime;
            // Reciprocal of the minimum time, so multiplying by the time left gives the fraction
            // still to wait; with a minimum time of 0 it is 0, which makes clock progress 1 and
            // leaves the real progress in control.
            float _1_minimumDelay = MinimumLoadingTime != 0 ? 1f / MinimumLoadingTime : 0;

            string[] levelNamesArray = levelNames.ToArray();

            for (int levelIndex = 0; levelIndex < levelNamesArray.Length; ++levelIndex)
            {
                UnityEngine.AsyncOperation async = SceneManager.LoadSceneAsync(levelNamesArray[levelIndex]);
                while (!async.isDone)
                {
                    // The levels already loaded count in full. For example, with 2 levels and the
                    // second at async.progress 0.5, this reports 0.75.
                    float progress = (levelIndex + async.progress) / levelNamesArray.Length;
                    // With a minimum time of 4 seconds and 1 second left, this gives 1 - 1 * 0.25
                    // = 0.75.
                    float clockProgress = 1 - (System.Math.Max((minimumEndTime - Clock.time), 0) * _1_minimumDelay);

                    float minProgress = System.Math.Min(progress, clockProgress);
                    progressHandler.Invoke(minProgress);

                    yield return new UnityEngine.WaitForEndOfFrame();

                    // Disposal is checked only after each frame's yield; stopping here skips the
                    // completion handler.
                    if (m_IsDisposed)
                    {
                        yield break;
                    }
                }
            }
            
            while (minimumEndTime > Clock.time)
            {
			    float clockProgress = 1 - (System.Math.Max((minimumEndTime - Clock.time), 0) * _1_minimumDelay);
                progressHandler.Invoke(clockProgress);
                yield return new UnityEngine.WaitForEndOfFrame();
                
                if (m_IsDisposed)
                {
                    yield break;
                }
            }
            
            completionHandler.Invoke();
        }
	}
}
