/*
 * Feeds inspector-assigned properties and mapping into the int input field logic during Awake,
 * before Start calls Initialize.
 */
using UnityEngine;

namespace LorriTra
{
	public class LogicIntInputFieldDisplayView : LogicViewBase<LogicIntInputFieldDisplay>
	{
		#region Internal.

		[SerializeField]
		private LogicIntInputFieldDisplay.Properties m_Properties;

		[SerializeField]
		private MappingBase m_Mapping;

		#endregion
	
		#region ILogicView override

		protected override void SetProperties()
		{
			base.SetProperties();

			// Set LogicIntInputFieldDisplay properties.
			Logic.CurrentProperties = m_Properties;
			// The cast throws if the assigned MappingBase does not implement IMappingInputField; a
			// null mapping passes through as null.
			Logic.Mapping = (IMappingInputField)m_Mapping;
		}

		#endregion

	}
}
