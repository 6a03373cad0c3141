using UnityEngine;

namespace LorriTra
{
    public class SegmentProjectionEvaluator
    {
        /// <summary>
        /// Returns 1 when both positions project to the same point on the segment and 0 when they
        /// project to opposite ends. Example: target at 0.8 and source at 0.3 of the length give 1
        /// - 0.5 = 0.5. The id argument is not used, and from equal to to gives zero length and a
        /// division by zero.
        /// </summary>
        public static float GetWeightForPosition(Vector3 targetPosition, string id,
                                                 Vector3 from, Vector3 to,
                                                 Vector3 sourcePosition)
        {
            // Direção
            Vector3 line = to - from;
            float length = line.magnitude;
            Vector3 dir = line / length;

            // Projeta o targetPosition no segment [from, to]
            float posWeight = Vector3.Dot(targetPosition - from, dir) / length;
            // Clamping makes points past either end count as being at that end.
            posWeight = Mathf.Clamp01(posWeight);

            // Projeta o sourcePosition no segment [from, to]
            // Assim, posso somar as distâncias que cada um percorreu indo em direção ao outro
            // Somar os comprimentos do segmento
            float teammateWeight = Vector3.Dot(sourcePosition - from, dir) / length;
            teammateWeight = Mathf.Clamp01(teammateWeight);

            // Complemenatr
            float complementedWeight = 1 - Mathf.Abs(posWeight - teammateWeight);

            return complementedWeight;
        }

    }

}
