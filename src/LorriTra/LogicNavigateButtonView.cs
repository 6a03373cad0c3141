/*
 * Inspector front end for LogicNavigateButton: Awake copies the URL, sound ID and button mapping
 * into the logic before Start initializes it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LorriTra
{
	public class LogicNavigateButtonView : LogicViewBase<LogicNavigateButton>
	{
		#region Internal.

		[Header("Routing")]
		[SerializeField]
		private string m_DestinationURL;

		[Header("Audio")]
		[SerializeField]
		private string m_PushSFXID;

		[Header("Mapping")]
		[SerializeField]
		private MappingBase m_MappingButton;
		
		#endregion

		#region API.

		/// <summary>
		/// Setting this at run time also pushes the new address into the logic, so the next click
		/// navigates there.
		/// </summary>
		public string DestinationURL
		{
			set
			{
				m_DestinationURL = value;
				if (Logic != null)
				{
					Logic.DestinationURL = m_DestinationURL;
				}
			}
			get
			{
				return m_DestinationURL;
			}
		}

		#endregion

		#region ILogicView override

		protected override void SetProperties()
		{
			base.SetProperties();

			// Set LogicNavigateButton properties.
			Logic.DestinationURL = m_DestinationURL;
			// Throws InvalidCastException if the assigned mapping is not an IMappingButton.
			Logic.MappingButton = (IMappingButton)m_MappingButton;
			Logic.PushSFXID = m_PushSFXID;
		}

		#endregion
	}
}
