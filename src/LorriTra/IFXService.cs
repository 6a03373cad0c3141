/*
 * Contract for showing typed feedback at a pose and starting effects by ID.
 */
namespace LorriTra
{
	using UnityEngine;

	public interface IFXService
	{
		void ShowFeedbackAt(string type, Vector3 position, Quaternion rotation);
		void StartFX(string fxID);
    }
}
