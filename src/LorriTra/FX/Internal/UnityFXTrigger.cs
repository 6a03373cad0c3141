/*
 * Plays a named effect at the position of whatever enters the trigger, using that object's
 * rotation or a stored one, through the injected IFXService.
 */
using LorriTra.Context;
using UnityEngine;


namespace LorriTra.FX.Internal
{
	public class UnityFXTrigger
	{
		[Inject]
		private IFXService FX { get; set; }

		public string FXID { get; set; }
		public bool UseOtherRotation { get; set; }
		public Quaternion FXRotation { get; set; }

		internal void OnTriggerEnter(Collider other)
		{
			FX.ShowFeedbackAt(FXID, other.transform.position, UseOtherRotation ? other.transform.rotation : FXRotation);
		}
	}
}
