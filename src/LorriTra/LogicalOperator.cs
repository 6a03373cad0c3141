/*
 * Combines two boolean operands with AND or OR and publishes the result through onTrigger when an
 * operand is set and on enable.
 */
namespace LorriTra
{
	using System;
	using UnityEngine;

	public class LogicalOperator : MonoBehaviour
	{
		#region Private enumerations

		private enum Operation
		{
			AND,
			OR
		}

		#endregion

		#region Serializable fields

		[SerializeField]
		private Operation m_Operation;
		[SerializeField]
		private bool m_FireOnEnable;
		[SerializeField]
		private bool m_OnlyTriggerOnChange = true;

		#endregion
		#region Serializable properties

		[SerializeField]
		public TypedUnityEvents.BoolEvent onTrigger = new TypedUnityEvents.BoolEvent();

		#endregion

		#region Private fields

		private bool m_OperandA;
		private bool m_OperandB;

		#endregion

		#region Properties

		public bool SetOperandA
		{
			set
			{
				// With m_OnlyTriggerOnChange true, setting the same value again is silent; under
				// AND with A true, setting B from false to true fires true once.
				if(m_OperandA != value)
				{
					m_OperandA = value;
					TriggerEvent();
				}
				else if(!m_OnlyTriggerOnChange)
				{
					TriggerEvent();
				}
			}
		}
		public bool SetOperandB
		{
			set
			{
				if(m_OperandB != value)
				{
					m_OperandB = value;
					TriggerEvent();
				}
				else if(!m_OnlyTriggerOnChange)
				{
					TriggerEvent();
				}
			}
		}

		#endregion

		#region MonoBehavior

		private void OnEnable()
		{
			// Fires on every enable, whatever the operands; they start false and keep their values
			// across disable.
			TriggerEvent();
		}

		#endregion

		#region Private methods

		private void TriggerEvent()
		{
			switch(m_Operation)
			{
				case Operation.AND:
					onTrigger.Invoke(m_OperandA && m_OperandB);
					break;

				case Operation.OR:
					onTrigger.Invoke(m_OperandA || m_OperandB);
					break;
			}
		}

		#endregion
	}
}
