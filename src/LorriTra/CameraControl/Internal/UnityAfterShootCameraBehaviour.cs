/*
 * Drives a camera through a timed animation after a shot. It captures a reference pose and the
 * distance between two transforms once, then on each ComputeState call moves position, field of
 * view and facing toward curve-sampled targets. The base distance picks which entry of each
 * animation list plays, and elapsed time divided by AnimationDuration is the input to every curve.
 * Transforms left null are resolved from the named context by their lookup ids and cached in
 * place. InitializeState and ComputeBaseDistance fill the state that ComputeState reads, Play
 * resets the clock, and each completed ComputeState advances it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Object = UnityEngine.Object;

using LorriTra.Context;

namespace LorriTra.CameraControl.Internal
{
    /// <summary>
    /// <see cref="UnityAfterShootCameraBehaviour"/>
    /// </summary>
    public class UnityAfterShootCameraBehaviour : ICameraBehaviour
    {
        /// <summary>
        /// One position track. Distance is the base distance it is meant for, and the three curves
        /// give the camera offset on each axis of the reference frame captured at start, sampled by
        /// normalized time.
        /// </summary>
        [Serializable]
        public struct _PositionAnimation : IHasDistance
        {
            public float Distance;
            public AnimationCurve Time2LocalXOffset;
            public AnimationCurve Time2LocalYOffset;
            public AnimationCurve Time2LocalZOffset;

            /// <summary>
            /// A field cannot implement an interface property, so this explicit member exposes the
            /// public field instead; it lets the generic list helpers read Distance.
            /// </summary>
            float IHasDistance.Distance => Distance;
        }

        /// <summary>
        /// One field-of-view track, chosen the same way as the position tracks by comparing
        /// Distance with the base distance.
        /// </summary>
        [Serializable]
        public struct _FOVAnimation : IHasDistance
        {
            public float Distance;
            public AnimationCurve Time2FOV;

            float IHasDistance.Distance => Distance;
        }

        [Serializable]
        public struct _LookAtTarget
        {
            /// <summary>
            /// Per-target weight track. The chosen curve's value at normalized time is this
            /// target's share in the averaged look-at point.
            /// </summary>
            [Serializable]
            public struct _WeightAnimation : IHasDistance
            {
                public float Distance;
                public AnimationCurve Time2Weight;

                float IHasDistance.Distance => Distance;
            }

            /// <summary>
            /// When Target is left null it is resolved from TargetLookupId on first use, and the
            /// resolved value is written back into the list.
            /// </summary>
            public Transform Target;
            public bool Enabled;
            public string TargetLookupId;
            public List<_WeightAnimation> WeightAnimations;
        }

        public bool Enabled { get; set; }
        public float Weight { get; set; }
        public string LookupContextName { get; set; }
        public Transform DistanceTransformFrom { get; set; }
        public string DistanceTransformFromLookupId { get; set; }
        public Transform DistanceTransformTo { get; set; }
        public string DistanceTransformToLookupId { get; set; }
        public float AnimationDuration { get; set; }
        public Transform ReferenceTransform { get; set; }
        public string ReferenceTransformLookupId { get; set; }
        public List<_PositionAnimation> PositionAnimations { get; set; }
        public AnimationCurve PositionDamping { get; set; }
        public List<_LookAtTarget> LookAtTargets { get; set; }
        public AnimationCurve LookAtDamping { get; set; }
        public List<_FOVAnimation> FOVAnimations { get; set; }
        public AnimationCurve FOVDamping { get; set; }
        public bool DebugShow { get; set; }
        public int DebugDuration { get; set; }
        public Color DebugDistanceColor { get; set; }
        public Color DebugPositionColor { get; set; }
        public Color DebugLookAtColor { get; set; }
        public object DebugObject { get; set; }
        public float DebugLookAtRadius { get; set; }

        /// <summary>
        /// Resolves the reference transform if needed and records its world pose at this moment, so
        /// later motion of that transform does not move the camera path. If the transform cannot be
        /// resolved, the stored pose keeps its last value, which is zero and identity on a fresh
        /// instance.
        /// </summary>
        public void InitializeState()
        {
            IContext context = ContextService.GetContext(LookupContextName);

            if (ReferenceTransform == null)
            {
                ReferenceTransform = context.Resolve<Transform>(ReferenceTransformLookupId);
            }

            if (ReferenceTransform == null)
            {
                return;
            }

            m_InitialReferencePosition = ReferenceTransform.position;
            m_InitialReferenceRotation = ReferenceTransform.rotation;
        }

        /// <summary>
        /// Restarts the animation clock, so the next ComputeState samples the curves from time zero
        /// again.
        /// </summary>
        public void Play()
        {
            m_TimeElapsed = 0.0f;
        }

        /// <summary>
        /// Measures the straight-line distance between the two distance transforms once and keeps
        /// it for track selection. If either transform cannot be resolved the distance becomes 0,
        /// which picks the first entry of any list whose first Distance is zero or more.
        /// </summary>
        public void ComputeBaseDistance()
        {
            IContext context = ContextService.GetContext(LookupContextName);

            if (DistanceTransformFrom == null)
            {
                DistanceTransformFrom = context.Resolve<Transform>(DistanceTransformFromLookupId);
            }

            if (DistanceTransformTo == null)
            {
                DistanceTransformTo = context.Resolve<Transform>(DistanceTransformToLookupId);
            }

            if (DistanceTransformFrom == null || DistanceTransformTo == null)
            {
                m_BaseDistance = 0.0f;

                return;
            }

            m_BaseDistance = (DistanceTransformFrom.position - DistanceTransformTo.position).magnitude;
        }

        /// <summary>
        /// Blends the incoming position, forward and fov toward this frame's animated values. Each
        /// damping curve, sampled at normalized time, is the lerp factor, and Unity's Lerp clamps
        /// that factor to 0..1.
        /// </summary>
        public void ComputeState(ref Vector3 position, ref Vector3 forward, ref float fov)
        {
            // A zero duration leaves all three outputs untouched and stops the clock, which avoids
            // a division by zero.
            if (AnimationDuration == 0)
            {
                return;
            }

            // This value is not clamped. Once elapsed time passes the duration it goes above 1 and
            // the curves are sampled past their end; for example, 1.5 s into a 1 s animation gives
            // 1.5.
            float timeRelative = m_TimeElapsed / AnimationDuration;

            IContext context = ContextService.GetContext(LookupContextName);

            bool preconditionIsValid = true;

            preconditionIsValid = preconditionIsValid && ReferenceTransform != null;

            if (LookAtTargets != null)
            {
                for (int i = 0; i < LookAtTargets.Count; ++i)
                {
                    // List items are struct copies, so a resolved Target must be stored back into
                    // the list to stay cached.
                    _LookAtTarget lookAtTargetItem = LookAtTargets[i];

                    if (lookAtTargetItem.Enabled)
                    {
                        if (lookAtTargetItem.Target == null)
                        {
                            lookAtTargetItem.Target = context.Resolve<Transform>(lookAtTargetItem.TargetLookupId);
                        }

                        LookAtTargets[i] = lookAtTargetItem;

                        // Every enabled target must resolve; a single missing target blocks the
                        // whole frame.
                        preconditionIsValid = preconditionIsValid && lookAtTargetItem.Target != null;
                    }
                }
            }

            // On failure the outputs stay as passed in and the clock does not advance, so the
            // animation resumes from the same time once the references resolve.
            if (!preconditionIsValid)
            {
                return;
            }

            #region Position

            Vector3 localOffset = Vector3.zero;

            // The track is chosen by base distance, not by time. With no tracks the offset stays
            // zero and the target is the captured reference position.
            if (ExtractObjectBelowDistanceFromList(m_BaseDistance, PositionAnimations, out _PositionAnimation leftPositionAnimation) != -1)
            {
                localOffset = new Vector3(
                    leftPositionAnimation.Time2LocalXOffset.Evaluate(timeRelative),
                    leftPositionAnimation.Time2LocalYOffset.Evaluate(timeRelative),
                    leftPositionAnimation.Time2LocalZOffset.Evaluate(timeRelative));
            }

            // Rotates the local offset by the captured rotation and adds the captured position.
            // For example, an offset of (0,0,-2) under identity rotation from (1,1,1) gives
            // (1,1,-1).
            Vector3 positionTarget = (m_InitialReferenceRotation * localOffset) + m_InitialReferencePosition;

            // Interpolate
            {
                float damping = PositionDamping.Evaluate(timeRelative);
                position = Vector3.Lerp(position, positionTarget, damping);
            }

            #endregion

            #region FOV

            // Without an FOV track the target equals the incoming fov, so the lerp leaves it
            // unchanged.
            float fovTarget = fov;

            if (ExtractObjectBelowDistanceFromList(m_BaseDistance, FOVAnimations, out _FOVAnimation leftFOVAnimation) != -1)
            {
                fovTarget = leftFOVAnimation.Time2FOV.Evaluate(timeRelative);
            }

            // Interpolate
            {
                float damping = FOVDamping.Evaluate(timeRelative);
                fov = Mathf.Lerp(fov, fovTarget, damping);
            }

            #endregion

            #region Look At

            Vector3 lookAtTarget = Vector3.zero;
            float length = 0.0f;

            if (LookAtTargets != null)
            {
                for (int i = 0; i < LookAtTargets.Count; ++i)
                {
                    _LookAtTarget target = LookAtTargets[i];

                    if (target.Enabled)
                    {
                        // A target without a weight track contributes a weight of 0.
                        float weightTarget = 0.0f;

                        if (ExtractObjectBelowDistanceFromList(m_BaseDistance, target.WeightAnimations, out _LookAtTarget._WeightAnimation leftWeightAnimation) != -1)
                        {
                            weightTarget = leftWeightAnimation.Time2Weight.Evaluate(timeRelative);
                        }

                        // Accumulates the weighted sum of target positions and the weight total,
                        // which together give a weighted average.
                        lookAtTarget += weightTarget * target.Target.position;
                        length += weightTarget;
                    }
                }
            }

            // Example: weights 1 and 3 on targets at (0,0,0) and (4,0,0) sum to 4, and the average
            // is (3,0,0).
            if (length > 0.0f)
            {
                float lengthInverse = 1.0f / length;
                lookAtTarget *= lengthInverse;

                // The direction is taken from this frame's already-blended position.
                Vector3 lookAtNormalized = (lookAtTarget - position).normalized;

                // Interpolate
                {
                    float damping = LookAtDamping.Evaluate(timeRelative);
                    // The lerped vector is not renormalized, so between two differing directions
                    // its length can drop below 1.
                    forward = Vector3.Lerp(forward, lookAtNormalized, damping);
                }
            }
            else
            {
                // When the weight total is not positive, the camera faces world forward at once,
                // without damping.
                forward = Vector3.forward;
            }

            #endregion

            // Time advances only after a complete frame.
            m_TimeElapsed += Clock.deltaTime;
        }

        /// <summary>
        /// Finds the entries bracketing a distance in a list taken to be in ascending Distance
        /// order. A null or empty list returns -1 with defaults. A single entry, a distance at or
        /// below the first, or a distance at or above the last returns 0 with only left set. A
        /// distance between two entries returns 1 with both set; for example, with distances 1, 3,
        /// 5 and a query of 4, left is 3, right is 5 and the result is 1. The final -1 is reached
        /// only when no adjacent pair brackets the distance.
        /// </summary>
        private int ExtractObjectDependingOnDistanceFromList<TType>(float distance, List<TType> items, out TType left, out TType right) where TType : IHasDistance
        {
            if (items == null || items.Count == 0)
            {
                left = default;
                right = default;

                return -1;
            }

            if (items.Count == 1)
            {
                left = items[0];
                right = default;

                return 0;
            }

            if (items[0].Distance >= distance)
            {
                left = items[0];
                right = default;

                return 0;
            }

            if (items[items.Count - 1].Distance <= distance)
            {
                left = items[items.Count - 1];
                right = default;

                return 0;
            }

            for (int i = 0; i < items.Count - 1; ++i)
            {
                if (items[i].Distance <= distance)
                {
                    if (items[i + 1].Distance > distance)
                    {
                        left = items[i];
                        right = items[i + 1];

                        return 1;
                    }
                }
            }

            left = default;
            right = default;

            return -1;
        }

        /// <summary>
        /// Picks one entry for a distance from a list taken to be in ascending Distance order: the
        /// first entry whose Distance is at or above the query, or the last entry when none is.
        /// Only a null or empty list returns -1; every other case returns 0. With distances 1, 3,
        /// 5, a query of 4 gives the 5 entry, 0.5 gives the 1 entry and 6 gives the 5 entry.
        /// </summary>
        private int ExtractObjectBelowDistanceFromList<TType>(float distance, List<TType> items, out TType left) where TType : IHasDistance
        {
            if (items == null || items.Count == 0)
            {
                left = default;

                return -1;
            }

            if (items.Count == 1)
            {
                left = items[0];

                return 0;
            }

            if (items[0].Distance >= distance)
            {
                left = items[0];

                return 0;
            }

            // Starts at 1 because entry 0 was already tested.
            for (int i = 1; i < items.Count; ++i)
            {
                if (items[i].Distance >= distance)
                {
                    left = items[i];

                    return 0;
                }
            }

            left = items[items.Count - 1];

            return 0;
        }

        /// <summary>
        /// Pose captured by InitializeState. The position target is built from this pose rather
        /// than from the live transform.
        /// </summary>
        private Vector3 m_InitialReferencePosition = Vector3.zero;
        private Quaternion m_InitialReferenceRotation = Quaternion.identity;
        /// <summary>
        /// Set only by ComputeBaseDistance; it selects the track in every list.
        /// </summary>
        private float m_BaseDistance;
        /// <summary>
        /// Seconds since Play, advanced by Clock.deltaTime in each completed ComputeState.
        /// </summary>
        private float m_TimeElapsed;

        /// <summary>
        /// Lets the list helpers read a Distance from any of the track structs.
        /// </summary>
        public interface IHasDistance
        {
            float Distance { get; }
        }
    }
}
