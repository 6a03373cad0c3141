using UnityEngine;

namespace LorriTra.AI.Evaluator {
    public partial class Distance2RayEvaluator : IEvaluator<float> {
        /* PROPERTIES */

        /// <summary>
        /// The ray source position
        /// </summary>
        public Vector3      RaySource               { get; set; }
        /// <summary>
        /// The ray direction
        /// </summary>
        public Vector3      RayDirection            { get; set; }
        /// <summary>
        /// The point whose distance to the ray is evaluated.
        /// </summary>
        public Vector3      Source                  { get; set; }

        /* METHODS */

        /// <summary>
        /// Distance from Source to the nearest point of the ray; behind the ray source, the
        /// distance to the source itself.
        /// </summary>
        public float        Evaluate() {
            Vector3 toSource = Source - RaySource;
            float along = Mathf.Max(0.0f, Vector3.Dot(toSource, RayDirection.normalized));
            return Vector3.Distance(Source, RaySource + RayDirection.normalized * along);
        }
    }
}
