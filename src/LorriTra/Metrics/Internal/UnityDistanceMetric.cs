/*
 * Measures the straight-line distance between two Transforms. Any end left unset is resolved on
 * demand by its lookup id from the context named ContextName.
 */
using LorriTra.Context;
using LorriTra.Diagnostics;
using UnityEngine;

namespace LorriTra.Metrics.Internal
{
    public class UnityDistanceMetric : IMetric<float>
    {
        public string FromLookupId { get; set; }
        public Transform From { get; set; }
        public string ToLookupId { get; set; }
        public Transform To { get; set; }
        public string ContextName { get; set; }
        public bool DebugShow { get; set; }
        public Color DebugColor { get; set; }
        public int DebugDuration { get; set; }
        public object DebugObject { get; set; }

        /// <summary>
        /// Inject is only tried while an end is missing. If an end is still missing afterwards, the
        /// result is 0 rather than an error. With debug on, a line is drawn between the ends, with
        /// a label such as "3.50m" at the midpoint.
        /// </summary>
        public float Measure()
        {
            if (From == null || To == null)
            {
                Inject();
            }

            if (From == null || To == null)
            {
                return 0.0f;
            }

            var distance = (From.position - To.position).magnitude;

            if (DebugShow)
            {
                DebugService.DrawLine(DebugObject, "DistanceMetric", From.position, To.position, DebugColor,
                    DebugDuration);
                
                var textPosition = (From.position + To.position) * 0.5f;
                DebugService.DrawTextAt(DebugObject, "DistanceMetric", textPosition, string.Format("{0:F2}m", distance), DebugColor, DebugDuration);
            }

            return distance;
        }

        /// <summary>
        /// Only unset ends are resolved, so a Transform assigned directly always takes priority
        /// over its lookup id.
        /// </summary>
        public void Inject()
        {
            var context = ContextService.GetContext(ContextName);
            From = From != null ? From : context.Resolve<Transform>(FromLookupId);
            To = To != null ? To : context.Resolve<Transform>(ToLookupId);
        }
    }
}
