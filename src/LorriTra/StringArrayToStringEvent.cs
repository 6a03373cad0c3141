/*
 * Raises one string event per slot, taking the value at the same index and falling back to a
 * per-index default.
 */
using UnityEngine;
using UnityEngine.Events;


namespace LorriTra
{
	public class StringArrayToStringEvent : MonoBehaviour
	{
		[Header( "Properties" )]
		[SerializeField]
		private string[] m_DefaultValues = new string[] {};

		[Header( "Events" )]
		public TypedUnityEvents.StringEvent[] onTrigger = new TypedUnityEvents.StringEvent[] {};

		[Header( "API" )]
		[SerializeField]
		private		string[]		m_Value = new string[] {};


		// Interface
		public string[] value { get { return m_Value; } set { m_Value = value; } }


		// Methods
		public void SetAndTrigger( string[] value )
		{
			this.value = value;
			Trigger();
		}

		public void Trigger()
		{
			for ( int i = 0 ; i < onTrigger.Length ; ++i )
			{
				string value = string.Empty;
				if ( i < m_Value.Length )
				{
					value = m_Value[i];
				}

				// For example, with values ["", "b"], defaults ["x"] and 3 events, the events
				// receive "x", "b" and "" in turn.
				value = string.IsNullOrEmpty(value) ? ( i < m_DefaultValues.Length ? m_DefaultValues[i] : value ) : value;
				onTrigger[i].Invoke( value );
			}
		}
	}
}
