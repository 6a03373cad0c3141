/*
 * Runs one scene load described by a configuration. It may create a loading screen, then hands the
 * level names to the injected level loader and forwards its progress to the screen. When loading
 * finishes it resolves a promise and schedules the screen's removal on the main thread after a set
 * delay.
 */
using System;
using System.Collections.Generic;
using RSG;
using LorriTra.Assertions;
using LorriTra.Context;

namespace LorriTra.SceneLoading.Internal
{
	public class SceneLoadingService : ISceneLoadingService
	{
	    [Inject]
	    private IAsyncLevelLoader LevelLoader{ get; set; }
	    
        [Inject]
        private ISchedulerService Scheduler{ get; set; }

		public SceneLoadingService()
		{
            
		}
		
		public Dictionary<string, IFactory<ILoadingScreen>> LoadingScreenFactories{ get; set; }
		public float LoadingScreenDelayBeforeDestroy{ get; set; }

		public ISceneLoadingConfiguration NewConfiguration()
		{
		    return new SceneLoadingConfiguration();
		}

		public IPromise LoadScene(ISceneLoadingConfiguration configuration)
		{
            var promise = new Promise();
            // Only the concrete type made by NewConfiguration is accepted; any other
            // implementation rejects the promise at once and nothing is loaded.
            var conf = configuration as SceneLoadingConfiguration;
		    if (conf == null)
		    {
		        promise.Reject(new ArgumentException("Invalid configuration type"));
		        return promise;
		    }
		    
            ILoadingScreen loadingScreenInstance = null;
            // A screen is created only when the id is set and a factory is registered under it;
            // otherwise loading runs with no screen and no progress reporting.
            if (!string.IsNullOrEmpty(conf.LoadingScreenId) && LoadingScreenFactories != null && LoadingScreenFactories.ContainsKey(conf.LoadingScreenId))
            {
                loadingScreenInstance = LoadingScreenFactories[conf.LoadingScreenId].Instantiate();
            }
            else
		    {
                // No loading screen
            }

            if (loadingScreenInstance != null)
            {
                loadingScreenInstance.OnLoadingStarted();
                // Progress 0 is reported before the loader runs, so the screen starts from an
                // empty value.
                loadingScreenInstance.OnLoadingProgress(0f);
            }
            
            LevelLoader.LoadLevelAsync(conf.Levels, progress =>
            {
                if (loadingScreenInstance != null)
                {
                    loadingScreenInstance.OnLoadingProgress(progress);
                }    
            }, 
            () =>
            {
                if (loadingScreenInstance != null)
                {
                    loadingScreenInstance.OnLoadingComplete();
                    Scheduler.ScheduleInSecondsOnMainThread(() =>
                    {
                        // The factory is looked up again when the timer fires; if it was removed
                        // from the dictionary by then, the screen instance is left in place.
                        if (LoadingScreenFactories != null && LoadingScreenFactories.ContainsKey(conf.LoadingScreenId))
                        {    
                            LoadingScreenFactories[conf.LoadingScreenId].Destroy(loadingScreenInstance);
                        }
                        else
                        {
                            // Loading screen already deleted
                        }
                    }, LoadingScreenDelayBeforeDestroy); 
                }
                
                // The promise resolves right after the destroy is scheduled, before the delay has
                // run out.
                promise.Resolve();
            });
            return promise;
		}
	}
}
