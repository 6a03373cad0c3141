/*
 * Generic view that passes its serialized format properties and text mapping into
 * LogicValueTextDisplay during Awake. TProperty lets each value type use a concrete serializable
 * properties subclass.
 */
using UnityEngine;

namespace LorriTra
{
	public class LogicValueTextDisplayView<TType, TProperty> :
		LogicViewBase<LogicValueTextDisplay<TType>> where TProperty : LogicValueTextDisplay<TType>.Properties
	{
		#region Internal.

		[Header("Properties")]
		[SerializeField]
		private TProperty m_Properties;

		[Header("Mapping")]
		[SerializeField]
		private MappingBase m_Mapping;

		#endregion
	
		#region ILogicView override

		protected override void SetProperties()
		{
			base.SetProperties();

			// Set LogicValueTextDisplay properties.
			Logic.CurrentProperties = m_Properties;
			// Throws if the assigned mapping is not an IMappingText.
			Logic.Mapping = (IMappingText)m_Mapping;
		}

		#endregion
	}
}
