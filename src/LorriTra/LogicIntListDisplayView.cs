/*
 * Copies the parent transform and animator bool name into the int list logic every time Unity
 * deserializes this component, rather than in SetProperties.
 */
using UnityEngine;

namespace LorriTra
{
	public class LogicIntListDisplayView : LogicViewBase<LogicIntValueListDisplay>, ISerializationCallbackReceiver
	{
		[Header("Properties")]
		[SerializeField]
		private Transform m_Parent;
		[SerializeField]
		private string m_AnimatorBoolPropertyName;

		#region ISerializationCallbackReceiver implementation

		public void OnAfterDeserialize()
		{
			Logic.Parent = m_Parent;
			Logic.AnimatorBoolPropertyName = m_AnimatorBoolPropertyName;
		}

		public void OnBeforeSerialize()
		{
		}

		#endregion
	}
}
