/*
 * Redirects a rigidbody when it hits this object. The contact point, in PositionReference's local
 * space, is mapped through curves to an azimuth and inclination for the outgoing direction. The
 * incoming relative speed is mapped to the outgoing speed. Curves come from the preset named
 * ActivePreset. DrawGizmos draws the resulting direction at each pair of curve key points so the
 * mapping can be inspected. Both methods do nothing when the reference, the preset table or the
 * named preset is missing.
 */
using System;
using System.Collections.Generic;
using LorriTra.Diagnostics;
using UnityEngine;

namespace LorriTra.Physics
{
    
    public class RigidbodyControlledBounce
    {
        /// <summary>
        /// The first two curves map a local x or y position to an angle in degrees; the third maps
        /// incoming speed to outgoing speed.
        /// </summary>
        [Serializable]
        public struct _BounceParameters
        {
            public CurveData LocalX2Azimut;
            public CurveData LocalY2Inclination;
            public CurveData VelocityMagnitude2VelocityMagnitude;
        }
        
        public Transform PositionReference { get; set; }
        public Dictionary<string, _BounceParameters> BounceParameters { get; set; }
        public string ActivePreset { get; set; }

        public bool DebugShow { get; set; }
        public int DebugDuration { get; set; }
        public float DebugGizmoSize { get; set; }
        public Color DebugGizmosColor { get; set; }
        public object DebugObject { get; set; }

        /// <summary>
        /// One line is drawn per pair of azimuth and inclination key points. With two keys on each
        /// curve, four lines are drawn.
        /// </summary>
        internal void DrawGizmos()
        {
            if(PositionReference == null
               || BounceParameters == null
               || !BounceParameters.ContainsKey(ActivePreset)
               || !DebugShow)
            {
                return;
            }

            var parameters = BounceParameters[ActivePreset];
            for (int azimutIdx = 0; azimutIdx < parameters.LocalX2Azimut.points.Length; azimutIdx++)
            {
                for (int inclinationIdx = 0;
                    inclinationIdx < parameters.LocalY2Inclination.points.Length;
                    inclinationIdx++)
                {
                    Vector3 sample = new Vector3(parameters.LocalX2Azimut.points[azimutIdx].x,
                        parameters.LocalY2Inclination.points[inclinationIdx].x, 0);

                    // Inclination is negated because a positive rotation about X tilts forward
                    // downward; after negation, an inclination of 90 points straight up and an
                    // azimuth of 90 points along local +x.
                    var target = Quaternion.Euler(-parameters.LocalY2Inclination.points[inclinationIdx].y,
                        parameters.LocalX2Azimut.points[azimutIdx].y, 0) * Vector3.forward;

                    Vector3 startPosition = PositionReference.TransformPoint(sample);
                    // The end is transformed as a point, so the reference's scale also scales the
                    // drawn line length.
                    Vector3 targetDir = PositionReference.TransformPoint(sample + target * DebugGizmoSize);

                    DebugService.DrawLine(DebugObject, "RigidbodyCountrolledBounce", startPosition, targetDir, DebugGizmosColor, 0);
                }
            }
        }

        public void OnCollisionEnter(Collision collision)
        {
            if (PositionReference == null
                || BounceParameters == null
                || !BounceParameters.ContainsKey(ActivePreset))
            {
                return;
            }

            // Only the first contact point is used to choose the direction.
            Vector3 localContactPoint = PositionReference.InverseTransformPoint(collision.contacts[0].point);
            var parameters = BounceParameters[ActivePreset];

            var azimut = parameters.LocalX2Azimut.Evaluate(localContactPoint.x);
            var inclination = parameters.LocalY2Inclination.Evaluate(localContactPoint.y);

            Vector3 localDir = Quaternion.Euler(-inclination, azimut, 0) * Vector3.forward;
            Vector3 worldDir = PositionReference.TransformDirection(localDir);

            // Only the magnitude of the incoming velocity is kept; the outgoing direction comes
            // entirely from the curves.
            var inputVelocity = collision.relativeVelocity;
            var inputVelocityMagnitude = inputVelocity.magnitude;

            var outputVelocity = worldDir * parameters.VelocityMagnitude2VelocityMagnitude.Evaluate(inputVelocityMagnitude);
            
            // The other body's velocity is replaced outright, not blended with the physics
            // response.
            collision.rigidbody.velocity = outputVelocity;
            
            // Green runs from the contact to the reference, red shows the outgoing velocity and
            // blue shows the incoming one.
            if (DebugShow)
            {
                DebugService.DrawLine(DebugObject, "RigidbodyCountrolledBounce",collision.contacts[0].point, PositionReference.position, Color.green, DebugDuration);
                DebugService.DrawLine(DebugObject, "RigidbodyCountrolledBounce",collision.contacts[0].point, collision.contacts[0].point + outputVelocity , Color.red, DebugDuration);
                DebugService.DrawLine(DebugObject, "RigidbodyCountrolledBounce",collision.contacts[0].point, collision.contacts[0].point + inputVelocity , Color.blue, DebugDuration);
            }
        } 
    }
}
