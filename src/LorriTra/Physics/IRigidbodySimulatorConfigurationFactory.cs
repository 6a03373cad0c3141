/*
 * Builds a rigidbody simulation configuration from an untyped source object.
 */
using UnityEngine;

namespace LorriTra.Physics
{
	public interface IRigidbodySimulatorConfigurationFactory
	{
		RigidbodySimulationConfiguration Build( object source );
	}
}
