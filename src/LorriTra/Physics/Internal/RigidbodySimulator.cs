/*
 * Predicts a rigidbody path by fixed-step integration: each step sums the force computers, updates
 * velocity, moves by the new velocity and bounces off colliders hit along the way. It returns null
 * for a non-positive mass or zero steps.
 */
using UnityEngine;

namespace LorriTra.Physics.Internal {
  public class RigidbodySimulator : IRigidbodySimulator {

    #region IRigidbodySimulator implementation

    public RigidbodySimulationStep[] Simulate( RigidbodySimulationConfiguration config ) {
      if( config.Mass <= 0f || config.StepCount == 0 ) {
        return null;
      }

      var steps = new RigidbodySimulationStep[config.StepCount];

      var current = config.InitialStep;
      // Impulse per unit force over one step: dv = F * dt / m. With dt 0.05 and mass 2,
      // velocityChangePerForce is 0.025.
      var velocityChangePerForce = config.StepDuration / config.Mass;

      steps[0] = current;
      // Index 0 holds the initial state unchanged, so StepCount 10 yields 9 integrated steps.
      for( int i = 1; i < steps.Length; i++ ) {
        var velocityChange = Vector3.zero;
        for( int j =0; j < config.ForceComputers.Count; j++ ) {
          Vector3 force, atPosition;
          // Forces are evaluated on the state before this step's update; the returned atPosition
          // is not used.
          config.ForceComputers[j].ComputeForce( config, current, out force, out atPosition );

          velocityChange  += velocityChangePerForce * force;
        }

        // Velocity is updated before the move, so the displacement uses the new velocity.
        current.velocity += velocityChange;

        var displacement = current.velocity * config.StepDuration;

        RaycastHit hit;
        // Only the segment covered by this step is tested, trigger colliders are ignored, and at
        // most one bounce happens per step.
        if( UnityEngine.Physics.Raycast( new Ray( current.position, displacement ), out hit, displacement.magnitude, config.LayerMask, QueryTriggerInteraction.Ignore )) {
          // The part of the move past the hit point is mirrored about the normal: overshooting a
          // floor by 0.2 leaves the body 0.2 above it.
          var reflectDirection = current.position + displacement - hit.point;
          current.position = hit.point + Vector3.Reflect( reflectDirection, hit.normal );
          if( hit.collider.sharedMaterial != null ) {
            var normalSpeed = Vector3.Dot( current.velocity, hit.normal );
            var tangentialVelocity = current.velocity - hit.normal * normalSpeed;
            // Normal speed is scaled by bounciness and flipped; tangential speed is reduced by
            // dynamicFriction, so friction 1 removes all sliding speed.
            current.velocity = -hit.collider.sharedMaterial.bounciness * normalSpeed * hit.normal + tangentialVelocity * ( 1f - hit.collider.sharedMaterial.dynamicFriction );
          }
          else {
            // Without a physics material, velocity is mirrored with no loss.
            current.velocity = Vector3.Reflect( current.velocity, hit.normal );
          }
        }
        else {
          current.position += displacement;
        }

        steps[i] = current;
      }

      return steps;
    }
    #endregion
  }
}
