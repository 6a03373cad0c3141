/*
 * Supplies a Magnus force computed by the configured effect from the step's velocity, angular
 * velocity and Radius, or zero when no effect is set.
 */
using UnityEngine;
using LorriTra.Gameplay;

namespace LorriTra.Physics.Internal {
  public class MagnusEffectForceComputer : IRigidbodyForceComputer {

    #region Properties

    public MagnusEffect Effect { get; set; }
    public float Radius { get; set; }

    #endregion

    #region Interface implementation

    public void ComputeForce(
      RigidbodySimulationConfiguration config,
      RigidbodySimulationStep step,
      out Vector3 force,
      out Vector3 atPosition ) {

      if( Effect != null ) {
        // Mass is not used here; the simulator divides the force by mass.
        force = Effect.ComputeMagnusEffect( step.velocity, step.angularVelocity, Radius );
      }
      else {
        force = Vector3.zero;
      }

      atPosition = step.position;
    }

    #endregion
  }
}
