/*
 * Exposes an inspector-assigned InputField to logics such as LogicIntInputFieldDisplay through
 * IMappingInputField.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LorriTra
{
	public class MappingInputField : MappingBase, IMappingInputField
	{
		[Header("IMappingInputField")]
		[SerializeField]
		private InputField m_InputField;

		#region IMappingInputField implementation

		public InputField InputField
		{
			get { return m_InputField; }
		}

		#endregion
	}
}
