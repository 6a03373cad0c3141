/*
 * Serializable pair of a scene name to load and a URL string that LevelNavigationService publishes
 * after the load.
 */
using UnityEngine;

namespace LorriTra
{
	[System.Serializable]
	public class NavigationConfiguration
	{
		[SerializeField]
		private string m_URL = null;
		
		[SerializeField]
		private string m_LevelName = null;
		
		public string URL
		{
			get
			{
				return this.m_URL;
			}
		}
		
		public string LevelName
		{
			get
			{
				return this.m_LevelName;
			}
		}
		
	}
}
