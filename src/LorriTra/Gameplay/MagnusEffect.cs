/*
 * Computes a Magnus-style force from linear and angular velocity. The direction is the cross
 * product of the two unit vectors. The size grows with both speeds, the squared radius, two
 * curve-shaped factors and Factor.
 */
using UnityEngine;

// See: https://en.wikipedia.org/wiki/Magnus_effect.
namespace LorriTra.Gameplay {
    // angularVelocity : Vector3 [radian /s]
    // angularVelocityMagnitude : float [radian /s]
    // angularVelocityRadius : float [meter]
    // linearVelocity : Vector3 [ m / s ]
    // linearVelocityMagnitude : float [ m /s ]

    public class MagnusEffect {
        // Type of multiplication.
        public CurveData AngularVelocityMagnitudeFactor { get; set; }
        public CurveData LinearVelocityMagnitudeFactor { get; set; }
        public float Factor { get; set; }

        public Vector3 ComputeMagnusEffect( Vector3 velocity, Vector3 angularVelocity, float angularVelocityRadius ) {
            // Not angular velocity.
            if ( angularVelocity == Vector3.zero || velocity == Vector3.zero ) {
                return Vector3.zero;
            }

            // Both magnitudes are non-zero here, so making the unit vectors cannot divide by zero.
            float angularVelocityMagnitude = angularVelocity.magnitude;
            Vector3 angularVelocityDirection = angularVelocity / angularVelocityMagnitude;

            float linearVelocityMagnitude = velocity.magnitude;
            Vector3 linearVelocityDirection = velocity / linearVelocityMagnitude;

            Vector3 direction = Vector3.Cross( angularVelocityDirection, linearVelocityDirection );

            // With radius 0.1, spin 10, speed 2, both curve values 1 and Factor 1, the size is 2π
            // × 0.01 × 10 × 2 ≈ 1.26. Spin about +y with motion along +z pushes toward +x.
            float resultant = 2 * Mathf.PI * Mathf.Pow( angularVelocityRadius, 2 ) * AngularVelocityMagnitudeFactor.Evaluate( angularVelocityMagnitude ) * angularVelocityMagnitude * LinearVelocityMagnitudeFactor.Evaluate( linearVelocityMagnitude ) * linearVelocityMagnitude * Factor;

            return direction * resultant;
        }
    }
}
