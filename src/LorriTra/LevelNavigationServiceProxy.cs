/*
 * Forwards navigation requests to the LevelNavigationService behind Link, using either its
 * inspector-set configuration or one passed by the caller.
 */
using UnityEngine;

namespace LorriTra
{
	public class LevelNavigationServiceProxy : ProxyBase<LevelNavigationService> {
		[Header("Navigation Configuration")]
		[SerializeField]
		private NavigationConfiguration m_NavigationConfiguration = null;
		
		public void Navigate()
		{
			this.Link.NavigateTo(m_NavigationConfiguration);
			
		}
		
		public void NavigateTo(NavigationConfiguration navigationConfig)
		{
			this.Link.NavigateTo(navigationConfig);
			
		}
	}
}
