/*
 * Collects the settings for one scene load: an optional loading screen id, an ordered list of
 * prefab path and id pairs, and an ordered list of level names. Each setter returns the same
 * object so calls can be chained, and the lists keep call order and any duplicates.
 */
using System.Collections.Generic;
using LorriTra.Assertions;

namespace LorriTra.SceneLoading.Internal
{
	public class SceneLoadingConfiguration : ISceneLoadingConfiguration
	{
		private string m_LoadingScreenId;
		private List<KeyValuePair<string, string>> m_Prefabs = new List<KeyValuePair<string, string>>();
		private List<string> m_Levels = new List<string>();
		
		public SceneLoadingConfiguration()
		{
		}
		
		public string LoadingScreenId
		{
			get
			{
				return m_LoadingScreenId;
			}
		}
		
		/// <summary>
		/// Returns the live list, so edits made through it change this configuration.
		/// </summary>
		public IList<KeyValuePair<string, string>> Prefabs
		{
			get
			{
				return m_Prefabs;
			}
		}
		
		public IList<string> Levels
		{
			get
			{
				return m_Levels;
			}
		}
		
		public ISceneLoadingConfiguration SetLoadingScreenId(string loadingScreenId)
		{
			m_LoadingScreenId = loadingScreenId;
			return this;
		}
			
		public ISceneLoadingConfiguration AddPrefab(string path, string prefabId)
		{
			m_Prefabs.Add(new KeyValuePair<string, string>(path, prefabId));
			return this;
		}
			
		public ISceneLoadingConfiguration AddLevel(string levelName)
		{
			m_Levels.Add(levelName);
			return this;
		}
	}
}
