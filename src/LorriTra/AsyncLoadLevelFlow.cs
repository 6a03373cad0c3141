/*
 * Forwards level-load requests to a LevelLoaderService along with a predicate that reports whether
 * the user is ready, a flag that SetUserReadyForGameplay raises.
 */
using System;
using UnityEngine;


namespace LorriTra
{
	public class AsyncLoadLevelFlow : MonoBehaviour
	{
		[Header( "Injections" )]
		[SerializeField]
		private LevelLoaderService m_LevelLoaderService;

		private bool m_IsUserReadyForGameplay;


		public void LoadLevel( string level )
		{
			// The lambda reads the field each time it is called, so the service sees a later
			// SetUserReadyForGameplay call.
			m_LevelLoaderService.LoadLevel( level, new Func<bool>( () => m_IsUserReadyForGameplay ) );
		}

		public void SetUserReadyForGameplay()
		{
			m_IsUserReadyForGameplay = true;
		}


		// Mono
		private void OnEnable()
		{
			m_LevelLoaderService = Resolver.GetOrResolveFirstByTag( m_LevelLoaderService, string.Empty );
		}
	}
}
