/*
 * Quits through the injected IApplication whenever the mapped button is clicked. Initialize
 * subscribes the click listener and Dispose unsubscribes it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using LorriTra;
using LorriTra.Context;
using LorriTra.Routing;

namespace LorriTra
{
	public class LogicQuitButton : ILogic
	{
		#region Internal.

		[Inject]
		private IApplication Application
		{
			set;
			get;
		}

		/// <summary>
		/// Must be set before Initialize, because both Initialize and Dispose dereference it.
		/// </summary>
		public IMappingButton MappingButton
		{
			set;
			get;
		}

		#endregion

		#region ILogic implementation

		public void Initialize()
		{
			// Init button.
			MappingButton.Button.onClick.AddListener(OnButtonClick);
		}

		public void Dispose()
		{
			// Uninit button.
			MappingButton.Button.onClick.RemoveListener(OnButtonClick);
		}

		#endregion

		#region Internal.

		private void OnButtonClick()
		{
			// Quit.
			Application.Quit();
		}

		#endregion
	}
}
