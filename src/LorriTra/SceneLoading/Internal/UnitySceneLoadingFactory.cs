/*
 * Creates and removes loading screens built from one view prefab: Instantiate clones the prefab,
 * keeps it alive across scene loads and returns its logic object, and Destroy finds the view again
 * through that object's Wrapper.
 */
using LorriTra.SceneLoading.VisualComponents;
using UnityEngine;

namespace LorriTra.SceneLoading.Internal
{
	public class UnitySceneLoadingFactory : IFactory<ILoadingScreen>
	{
		public UnitySceneLoadingFactory(LogicLoadingScreenView prefab)
		{
		    Prefab = prefab;
		}
		
		public LogicLoadingScreenView Prefab{ get; set; }

		public ILoadingScreen Instantiate()
		{
		    LogicLoadingScreenView instance = GameObject.Instantiate(Prefab);
            GameObject.DontDestroyOnLoad(instance.gameObject);
            return instance.Logic;
		}

		public void Destroy(ILoadingScreen instance)
		{
		    // Any instance that is not a LogicLoadingScreen, or whose Wrapper is not a
		    // LogicLoadingScreenView, is ignored.
		    if (instance is LogicLoadingScreen)
		    {
		        LogicLoadingScreen logicInstance = (LogicLoadingScreen)instance;
		        var view = logicInstance.Wrapper;
		        if (view is LogicLoadingScreenView)
		        {
		            GameObject.Destroy(((LogicLoadingScreenView)view).gameObject);
		        }
		    }
		}
	}
}
