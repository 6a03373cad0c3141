/*
 * Raises onTick after a delay, optionally once at the start and optionally in a loop. Only one
 * timer coroutine runs at a time: StartTimer replaces any running one, and both EndTimer and
 * OnDisable stop it.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;


namespace LorriTra
{
	public class TimerEvent : MonoBehaviour
	{
		[SerializeField]
		private bool m_Loop;
		[SerializeField]
		private bool m_TickOnStart;

    [Header( "Properties" )]
    [SerializeField]
    private float m_Delay = 1.0f;
		[SerializeField]
		private	bool			m_StartOnEnable = true;

		[Header( "Events" )]
    public UnityEvent onTick = new UnityEvent();

    private IEnumerator m_Coroutine;


    public void StartTimer()
    {
      // Stopping the previous coroutine first keeps a restart from leaving two timers firing.
      if ( m_Coroutine != null )
      {
        StopCoroutine( m_Coroutine );
      }

      m_Coroutine = TimerRoutine();
      StartCoroutine( m_Coroutine );
    }

    public void EndTimer()
    {
      if ( m_Coroutine != null )
      {
        StopCoroutine( m_Coroutine );
        m_Coroutine = null;
      }
    }


		// Mono
		private void OnEnable()
    {
			if ( m_StartOnEnable )
			{
				StartTimer();
			}
    }

    private void OnDisable()
    {
      if ( m_Coroutine != null )
      {
        StopCoroutine( m_Coroutine );
        m_Coroutine = null;
      }
    }


    // Helper
    private IEnumerator TimerRoutine()
    {
			// This tick happens in the same frame the timer starts, before any delay.
			if ( m_TickOnStart )
			{
				onTick.Invoke();
			}

			while ( enabled )
			{
				yield return new WaitForSeconds( m_Delay );
				onTick.Invoke();

				// Without looping, the timer ticks once after the delay, plus the optional start
				// tick.
				if ( !m_Loop )
				{
					break;
				}
			}
    }
  }
}
