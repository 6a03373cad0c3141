/*
 * Exposes an inspector-assigned icon Image, label Text and Button through IMappingIconLabelButton.
 * Logics reach these UI parts through the mapping interface rather than through the components
 * themselves.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LorriTra
{
	public class MappingIconLabelButton : MappingBase, IMappingIconLabelButton
	{
		#region IIconLabelButton mapping.

		[Header("IIconLabelButton")]
		[SerializeField]
		private Image m_Icon;
		[SerializeField]
		private Text m_Label;
		[SerializeField]
		private Button m_Button;

		#endregion

		#region IIconLabelButton implementation

		public Image Icon
		{
			get { return m_Icon; }
		}

		public Text Label
		{
			get { return m_Label; }
		}

		#endregion

		#region IButton implementation

		public Button Button
		{
			get { return m_Button; }
		}

		#endregion
	}
}
