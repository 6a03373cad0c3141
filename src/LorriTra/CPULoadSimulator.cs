/*
 * When the flag is set, blocks the main thread for a set number of milliseconds every frame, and
 * the object survives scene loads.
 */
using System;
using UnityEngine;


namespace LorriTra
{
	public class CPULoadSimulator : MonoBehaviour
	{
		[SerializeField]
    private bool m_SleepOnUpdate = false;
    [Header( "Properties" )]
    [SerializeField]
    [Tooltip("Milliseconds")]
    private float m_SleepPerUpdate = 1000.0f;			//!< (ms)


		// Mono
		private void Awake()
		{
			DontDestroyOnLoad( gameObject );
		}

		private void Update()
		{
			if ( m_SleepOnUpdate )
			{
				// This sleep adds directly to every frame's time, so a value of 1000 holds the
				// frame rate to at most about one frame per second.
				System.Threading.Thread.Sleep( TimeSpan.FromMilliseconds( m_SleepPerUpdate ) );
			}
		}
	}
}
