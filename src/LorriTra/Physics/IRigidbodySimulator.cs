/*
 * Holds a rigidbody's state for a single step, and defines a simulator that turns a configuration
 * into an array of these steps.
 */
using UnityEngine;

namespace LorriTra.Physics
{
	public struct RigidbodySimulationStep
	{
		public Vector3 position;
		public Quaternion rotation;
		public Vector3 velocity;
		public Vector3 angularVelocity;
	}


	public interface IRigidbodySimulator
	{
		RigidbodySimulationStep[] Simulate( RigidbodySimulationConfiguration config );
	}
}
