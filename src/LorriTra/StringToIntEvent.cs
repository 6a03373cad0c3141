/*
 * Parses a string as an int on the next main-thread update and raises either the parsed value or
 * the failed string.
 */
using UnityEngine;
using UnityEngine.Events;


namespace LorriTra
{
	public class StringToIntEvent : MonoBehaviour
	{
		[Header( "Events" )]
		public TypedUnityEvents.IntEvent onTrigger = new TypedUnityEvents.IntEvent();
		public TypedUnityEvents.StringEvent onFailedToParse = new TypedUnityEvents.StringEvent();

		[SerializeField]
		private		string			m_Value = string.Empty;


		// Interface
		public string value { get { return m_Value; } set { m_Value = value; } }


		// Methods
		public void SetAndTrigger( string value )
		{
			this.value = value;
			Trigger();
		}

		public void Trigger()
		{
			// Processing is deferred, so a value set after this call but before the next update is
			// the one that gets parsed.
			UnitySchedulerServiceView.Service.ScheduleOnceNextUpdateOnMainThread( ProcessTrigger );
		}


		// Helpers
		private void ProcessTrigger()
		{
			int myInt = 0;
			// Fractional text such as "12.5" does not parse and goes to onFailedToParse.
			if ( int.TryParse(m_Value, out myInt) )
			{
				onTrigger.Invoke( myInt );
			}
			else
			{
				onFailedToParse.Invoke( m_Value );
			}
		}
	}
}
