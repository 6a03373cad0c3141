/*
 * Regenerates a situation. It fills a missing LevelGenerator or SetupController from the named
 * context, cleans up the previous setup, then generates a level and hands the result to the setup.
 */
using UnityEngine;
using LorriTra;
using LorriTra.Context;

namespace LorriTra
{
	public class SetupControllerControlView : MonoBehaviour
	{
		[Header ( "Context" )]
		[SerializeField]
		string m_ContextName;

		[Inject]
		LevelGenerator Level { get; set; }

		[Inject]
		SetupController Setup { get; set; }

		public void GenerateSituation()
		{
			if(Level == null)
			{
				Level = ContextService.GetContext ( m_ContextName ).ResolveFirst<LevelGenerator>( );
			}

			if(Setup == null)
			{
				Setup = ContextService.GetContext ( m_ContextName ).ResolveFirst<SetupController>( );
			}

			// Cleanup runs even when no level generator is found.
			if(Setup != null)
			{
				Setup.ProcessCleanup();
			}

			if(Level != null && Setup != null)
			{
				var wind = Level.GenerateLevel ();

				Setup.ProcessSetup ( wind );
			}
		}
	}
}
