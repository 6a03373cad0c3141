/*
 * Parses a string as a color and raises onTrigger with it; if neither parse attempt succeeds, no
 * event is raised.
 */
using UnityEngine;
using UnityEngine.Events;


namespace LorriTra
{
	public class StringToColorEvent : MonoBehaviour {
		[Header( "Events" )]
		public TypedUnityEvents.ColorEvent onTrigger = new TypedUnityEvents.ColorEvent();

		[Header( "API" )]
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
			Color color;
			if ( ColorUtility.TryParseHtmlString(m_Value, out color) )
			{
				onTrigger.Invoke( color );
			}
			else if ( ColorUtility.TryParseHtmlString("#"+m_Value, out color) )
			{
				onTrigger.Invoke( color );
			}
		}
	}
}
