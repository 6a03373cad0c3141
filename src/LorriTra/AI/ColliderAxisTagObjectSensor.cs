/*
 * Accepts a collider when its transform position, projected onto an axis placed in a reference
 * transform's space, falls within [Min, Max]; the tag argument is not consulted.
 */
using UnityEngine;

namespace LorriTra.AI {
    public class ColliderAxisTagObjectSensor : ITagObjectSensor {
        public Transform    Referential         { get; set; }
        public Vector3      Axis                { get; set; }
        public Vector3      Center              { get; set; }
        public float        Min                 { get; set; }
        public float        Max                 { get; set; }

        public bool         IsObjectSensed(object collider, string tag) {
            if (Referential == null) {
                return false;
            }

            if (collider is Collider) {
                Vector3 position = (collider as Collider).transform.position;

                return CheckPoint(position);
            }

            return false;
        }

        /// <summary>
        /// Signed distance along the world-space axis from the world-space center; the axis is not
        /// normalized, so an axis of length 2 doubles the metric. Needs Referential set.
        /// </summary>
        public float        GetMetric(Vector3 position) {
            //Compute the axis in world space
            Vector3 axis = Referential.TransformDirection(Axis);
            
            //Compute the center in world space
            Vector3 center = Referential.TransformPoint(Center);

            //Compute the point from the axis origin
            Vector3 relativePos = position - center;

            return Vector3.Dot(relativePos, axis);
        }

        public bool CheckPoint(Vector3 position) {
            float metric = GetMetric(position);

            // Bounds are inclusive: with Min 0 and Max 1, metrics 0 and 1 both pass and 1.01
            // fails.
            return metric >= Min && metric <= Max;
        }
    }
}
