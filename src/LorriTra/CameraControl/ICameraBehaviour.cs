/*
 * Camera behaviour that rewrites a position, forward vector and field of view passed by reference,
 * with an enable flag and a weight.
 */
using UnityEngine;

namespace LorriTra.CameraControl
{
	public interface ICameraBehaviour
	{
		bool Enabled { get; set; }
		float Weight { get; set; }
		void ComputeState( ref Vector3 position, ref Vector3 forward, ref float fov );
	}
}
