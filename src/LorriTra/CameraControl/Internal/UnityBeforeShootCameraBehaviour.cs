/*
 * Places the camera before a shot using the live distance between two transforms. That distance is
 * the input to curves that give a local offset from a reference transform, the field of view, and
 * the weight of each look-at target. Every call overwrites the outputs rather than blending them.
 * Transforms left null are resolved from the named context by lookup id and cached, and
 * FreezeState switches to replaying the last successfully computed pose.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Object = UnityEngine.Object;

using LorriTra.Context;

namespace LorriTra.CameraControl.Internal
{
    /// <summary>
    /// <see cref="UnityBeforeShootCameraBehaviour"/>
    /// </summary>
    public class UnityBeforeShootCameraBehaviour : ICameraBehaviour
    {
        /// <summary>
        /// Weight is sampled at the current distance and sets this target's share in the averaged
        /// look-at point; when Target is null it is resolved from TargetLookupId.
        /// </summary>
        [Serializable]
        public struct _LookAtTarget
        {
            public Transform Target;
            public bool Enabled;
            public string TargetLookupId;
            public CurveData Weight;
        }

        public bool Enabled { get; set; }
        public float Weight { get; set; }
        public string LookupContextName { get; set; }
        public Transform DistanceTransformFrom { get; set; }
        public string DistanceTransformFromLookupId { get; set; }
        public Transform DistanceTransformTo { get; set; }
        public string DistanceTransformToLookupId { get; set; }
        public Transform ReferenceTransform { get; set; }
        public string ReferenceTransformLookupId { get; set; }
        public CurveData Distance2LocalXOffset { get; set; }
        public CurveData Distance2LocalYOffset { get; set; }
        public CurveData Distance2LocalZOffset { get; set; }
        public List<_LookAtTarget> LookAtTargets { get; set; }
        public CurveData Distance2FOV { get; set; }
        public bool DebugShow { get; set; }
        public int DebugDuration { get; set; }
        public Color DebugDistanceColor { get; set; }
        public Color DebugPositionColor { get; set; }
        public Color DebugLookAtColor { get; set; }
        public object DebugObject { get; set; }
        public float DebugLookAtRadius { get; set; }

        /// <summary>
        /// While frozen, ComputeState skips all lookups and returns the cached pose; after
        /// unfreezing, live computation resumes on the next call.
        /// </summary>
        public void FreezeState(bool freeze)
        {
            m_FreezeState = freeze;
        }

        public void ComputeState(ref Vector3 position, ref Vector3 forward, ref float fov)
        {
            if (m_FreezeState)
            {
                position = m_FreezedPosition;
                forward = m_FreezedForward;
                fov = m_FreezedFOV;

                return;
            }

            IContext context = ContextService.GetContext(LookupContextName);

            // Each missing reference is looked up again on every call until it is found, and then
            // it is kept.
            if (ReferenceTransform == null)
            {
                ReferenceTransform = context.Resolve<Transform>(ReferenceTransformLookupId);
            }

            if (DistanceTransformFrom == null)
            {
                DistanceTransformFrom = context.Resolve<Transform>(DistanceTransformFromLookupId);
            }

            if (DistanceTransformTo == null)
            {
                DistanceTransformTo = context.Resolve<Transform>(DistanceTransformToLookupId);
            }

            bool preconditionIsValid = true;

            preconditionIsValid = preconditionIsValid && 
                ReferenceTransform != null && DistanceTransformFrom != null && DistanceTransformTo != null;

            if (LookAtTargets != null)
            {
                for (int i = 0; i < LookAtTargets.Count; ++i)
                {
                    _LookAtTarget lookAtTargetItem = LookAtTargets[i];

                    if (lookAtTargetItem.Enabled)
                    {
                        if (lookAtTargetItem.Target == null)
                        {
                            lookAtTargetItem.Target = context.Resolve<Transform>(lookAtTargetItem.TargetLookupId);
                        }

                        // Stores the resolved copy back, because list items are struct copies.
                        LookAtTargets[i] = lookAtTargetItem;

                        preconditionIsValid = preconditionIsValid && lookAtTargetItem.Target != null;
                    }
                }
            }

            // If any reference is missing, the outputs are reset to a zero position, a zero
            // forward and a 60 degree fov, and the cache is left unchanged.
            if (!preconditionIsValid)
            {
                position = Vector3.zero;
                forward = Vector3.zero;
                fov = 60.0f;

                return;
            }

            // Recomputed on every call, so the pose follows the two transforms live.
            float distanceSubject = (DistanceTransformFrom.position - DistanceTransformTo.position).magnitude;

            // Position
            Vector3 localOffset = new Vector3(
                    Distance2LocalXOffset.Evaluate(distanceSubject),
                    Distance2LocalYOffset.Evaluate(distanceSubject),
                    Distance2LocalZOffset.Evaluate(distanceSubject));
            // TransformPoint applies the reference transform's current position, rotation and
            // scale to the offset.
            position = ReferenceTransform.TransformPoint(localOffset);

            // FOV
            fov = Distance2FOV.Evaluate(distanceSubject);

            // Forward
            Vector3 lookAtTarget = Vector3.zero;
            float length = 0.0f;

            if (LookAtTargets != null)
            {
                for (int i = 0; i < LookAtTargets.Count; ++i)
                {
                    _LookAtTarget target = LookAtTargets[i];

                    if (target.Enabled)
                    {
                        float weight = target.Weight.Evaluate(distanceSubject);

                        lookAtTarget = lookAtTarget + weight * target.Target.position;
                        length += weight;
                    }
                }
            }

            // Example: weights 1 and 3 on targets at (0,0,0) and (0,0,8) average to (0,0,6), and
            // forward becomes the unit vector from the camera position to that point.
            if (length > 0.0f)
            {
                float lengthInverse = 1.0f / length;
                lookAtTarget *= lengthInverse;

                forward = (lookAtTarget - position).normalized;
            }
            else
            {
                // When the weight total is not positive, the camera faces world forward.
                forward = Vector3.forward;
            }

            // The pose is cached only after a successful computation, for use while frozen.
            m_FreezedForward = forward;
            m_FreezedFOV = fov;
            m_FreezedPosition = position;
        }

        private bool m_FreezeState;
        private Vector3 m_FreezedPosition;
        private Vector3 m_FreezedForward;
        private float m_FreezedFOV;
    }
}
