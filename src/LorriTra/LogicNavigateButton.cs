/*
 * Subscribes to the mapped button's onClick in Initialize and unsubscribes in Dispose, so
 * MappingButton must be set first. Each click plays PushSFXID through Audio.PlaySound and then
 * asks the injected Router to go to DestinationURL.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using LorriTra;
using LorriTra.Context;
using LorriTra.Routing;

namespace LorriTra
{
	public class LogicNavigateButton : ILogic
	{
		#region Internal.

		[Inject]
		private IRouter Router
		{
			set;
			get;
		}

		#endregion

		#region API.

		public string DestinationURL
		{
			set;
			get;
		}

		public IMappingButton MappingButton
		{
			set;
			get;
		}

		public string PushSFXID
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
			// Go to.
			Audio.PlaySound(PushSFXID);
			// DestinationURL is read at click time, so a change made after Initialize applies to
			// the next click.
			Router.GoTo(DestinationURL);
		}

		#endregion
	}
}
