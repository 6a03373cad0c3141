/*
 * Writable camera state: position, forward direction and field of view.
 */
using UnityEngine;

namespace LorriTra.CameraControl
{
	public interface ICameraStateSetter
	{
		Vector3 position { get; set; }
		Vector3 forward { get; set; }
		float fov { get; set; }
	}
}
