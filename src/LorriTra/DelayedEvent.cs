/*
 * Raises onTrigger once, after a whole-number delay in seconds counted from Start.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;


namespace LorriTra
{
	public class DelayedEvent : MonoBehaviour
	{
		[Header( "Properties" )]
		[SerializeField]
		private int m_Delay = 1;

		[Header( "Events" )]
		public UnityEvent onTrigger = new UnityEvent();


		// Mono
		private IEnumerator Start()
		{
			yield return new WaitForSeconds( (float)m_Delay );
			onTrigger.Invoke();
		}
	}
}
