/*
 * Invokes one event from a serialized list by its index.
 */
using UnityEngine;
using UnityEngine.Events;


namespace LorriTra
{
	public class EventTriggerView : MonoBehaviour
	{
		[Header( "Events" )]
		[SerializeField]
		private UnityEvent[] m_Events = new UnityEvent[] {};


		public void TriggerEventAt( int index )
		{
			// An index that is negative or past the end is ignored.
			if ( m_Events != null && m_Events.Length > index && index >= 0 )
			{
				m_Events[index].Invoke();
			}
		}
	}
}
