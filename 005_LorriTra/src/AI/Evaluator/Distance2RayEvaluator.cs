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
    }
}
