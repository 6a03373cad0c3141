using UnityEngine;

namespace LorriTra.Physics.Internal {
  /// <summary>
  /// Explicit Euler integration with single-bounce raycast collision per step.
  /// </summary>
  public class RigidbodySimulator : IRigidbodySimulator {

    #region IRigidbodySimulator implementation

    public RigidbodySimulationStep[] Simulate( RigidbodySimulationConfiguration config ) {
      // Zero mass would divide by zero below; zero steps would leave no slot for the initial step.
      if( config.Mass <= 0f || config.StepCount == 0 ) {
        return null;
      }

      // Slot 0 holds the initial state, so StepCount 10 gives 9 integrated steps.
      var ss = new RigidbodySimulationStep[config.StepCount];

      var current = config.InitialStep;
      // Impulse per unit force over one step: dv = F * dt / m. With dt 0.05 and mass 2, deltaj is
      // 0.025.
      var deltaj = config.StepDuration / config.Mass;

      ss[0] = current;
      for( int i = 1; i < ss.Length; i++ ) {
        var jp = Vector3.zero;
        for( int j =0; j < config.ForceComputers.Count; j++ ) {
          Vector3 jpj, jpjap;
          // Forces use the state before this step's velocity change; the application point is
          // ignored, so no torque is produced.
          config.ForceComputers[j].ComputeForce( config, current, out jpj, out jpjap );

          jp  += deltaj * jpj;
        }

        current.velocity += jp;

        var deltap = current.velocity * config.StepDuration;

        RaycastHit h;
        if( UnityEngine.Physics.Raycast( new Ray( current.position, deltap ), out h, deltap.magnitude, config.LayerMask, QueryTriggerInteraction.Ignore )) {
          // The part of the move that would pass beyond the hit point is mirrored back off the
          // surface.
          var reflectDirection = current.position + deltap - h.point;
          current.position = h.point + Vector3.Reflect( reflectDirection, h.normal );
          if( h.collider.sharedMaterial != null ) {
            var f = Vector3.Dot( current.velocity, h.normal );
            var cp = current.velocity - h.normal * f;
            // Normal speed is scaled by bounciness and flipped; tangential speed is reduced by
            // dynamicFriction, so friction 1 removes all sliding speed.
            current.velocity = -h.collider.sharedMaterial.bounciness * f * h.normal + cp * ( 1f - h.collider.sharedMaterial.dynamicFriction );
          }
          else {
            current.velocity = Vector3.Reflect( current.velocity, h.normal );
          }
        }
        else {
          current.position += deltap;
        }

        ss[i] = current;
      }

      return ss;
    }
    #endregion
  }
}
