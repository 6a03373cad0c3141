/*
 * Builds a simulation setup from a Collider (through its attached Rigidbody) or a Rigidbody: 10
 * steps of 0.05 seconds, the body's current state and mass, gravity, and a Magnus force when a
 * MagnusEffectRigidbody is present.
 */
using UnityEngine;
using LorriTra.Gameplay;

namespace LorriTra.Physics.Internal {
  public class UnityRigidbodySimulatorConfigurationFactory : IRigidbodySimulatorConfigurationFactory {

    #region Interface implementation

    public RigidbodySimulationConfiguration Build( object source ) {
      Rigidbody r = null;
      if( source is Collider ) {
        r = ((Collider)source).attachedRigidbody;
      }
      else if( source is Rigidbody ) {
        r = (Rigidbody)source;
      }

      if( r != null ) {
        // 10 steps of 0.05 seconds cover half a second of motion.
        var c = new RigidbodySimulationConfiguration( 10, 0.05f );
        c = c.SetInitialAngularVelocity( r.angularVelocity );
        c = c.SetInitialPosition( r.position );
        c = c.SetInitialRotation( r.rotation );
        c = c.SetInitialVelocity( r.velocity );
        c = c.SetMass( r.mass );

        c = c.AddForceComputer( new GravityForceComputer {
          Gravity = UnityEngine.Physics.gravity
        });
        var mer = r.GetComponent<MagnusEffectRigidbody>();
        if( mer != null ) {
          c = c.AddForceComputer( new MagnusEffectForceComputer {
            Effect = mer.Instance,
            Radius = mer.GetCylinderRadius()
          });
        }

        return c;

      }
      else {
        // Any other source, or a collider without a rigidbody, gets a default configuration.
        return new RigidbodySimulationConfiguration();
      }
    }
    #endregion
  }
}
