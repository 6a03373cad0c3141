/*
 * Generic view that copies the animator parameter name and mapping into its logic after each
 * deserialization, rather than in SetProperties.
 */
using UnityEngine;

namespace LorriTra
{
	public class LogicValueAnimatorDisplayView<TLogic, TType> :
		LogicViewBase<TLogic>, ISerializationCallbackReceiver where TLogic : LogicValueAnimatorDisplay<TType>, new()
	{
		#region Internal.

		[Header("Properties")]
		[SerializeField]
		private string m_PropertyName;

		[Header("Mapping")]
		[SerializeField]
		private MappingBase m_Mapping;

		#endregion
	
		#region ISerializationCallbackReceiver implementation

		public void OnAfterDeserialize()
		{
			// Set LogicValueAnimatorDisplay properties.
			Logic.PropertyName = m_PropertyName;
			// The cast throws if the mapping is not an IMappingAnimator. A null mapping is stored
			// as null, and the shown subclasses then skip their write.
			Logic.Mapping = (IMappingAnimator)m_Mapping;

		}

		public void OnBeforeSerialize()
		{
		}

		#endregion
	}
}
