/*
 * Computes a force and the position to apply it at, given a configuration and one simulation step.
 */
using UnityEngine;

namespace LorriTra.Physics
{
	public interface IRigidbodyForceComputer
	{
		void ComputeForce( RigidbodySimulationConfiguration config, RigidbodySimulationStep step, out Vector3 force, out Vector3 atPosition );
	}
}
