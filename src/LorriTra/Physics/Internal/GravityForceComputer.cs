/*
 * Supplies a constant gravity force, mass times Gravity, applied at the step position, so the
 * resulting acceleration does not depend on mass.
 */
using UnityEngine;

namespace LorriTra.Physics.Internal {
  public class GravityForceComputer : IRigidbodyForceComputer {

    #region Properties

    public Vector3 Gravity { get; set; }

    #endregion

    #region Interface implementation

    public void ComputeForce(
      RigidbodySimulationConfiguration config,
      RigidbodySimulationStep step,
      out Vector3 force,
      out Vector3 atPosition ) {

      // With mass 2 and gravity (0, -9.81, 0), the force is (0, -19.62, 0).
      force = config.Mass * Gravity;
      atPosition = step.position;
    }

    #endregion
  }
}
