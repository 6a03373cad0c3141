/*
 * Supplies the inspector-assigned button mapping to LogicQuitButton during Awake. The cast throws
 * if the mapping is not an IMappingButton.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LorriTra
{
	public class LogicQuitButtonView : LogicViewBase<LogicQuitButton>
	{
		[Header("Mapping")]
		[SerializeField]
		private MappingBase m_MappingButton;

		#region ILogicView override

		protected override void SetProperties()
		{
			base.SetProperties();

			// Set LogicQuitButton properties.
			Logic.MappingButton = (IMappingButton)m_MappingButton;
		}

		#endregion		
	}
}
