/*
 * Exposes an inspector-assigned Text to LogicValueTextDisplay through IMappingText.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LorriTra
{
	public class MappingText : MappingBase, IMappingText
	{
		[Header("IMappingText")]
		[SerializeField]
		private Text m_Text;

		#region IMappingText implementation
		public Text Text
		{
			get { return m_Text; }
		}
		#endregion
	}
}
