/*
 * Offsets a camera position by a shake animation chosen by category and by the distance between
 * two transforms. ComputeBaseDistance resolves the transforms and stores that distance.
 * ComputeState then picks the matching animation, evaluates its three curves at the normalized
 * elapsed time, turns the offset into the camera's facing and adds it to the position, leaving
 * forward and fov unchanged. Play rewinds the elapsed time, and the behaviour disables itself once
 * that time passes AnimationDuration.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace LorriTra.CameraControl.Internal {

    public class UnityShakeCameraBehaviour : ICameraBehaviour {
		
        public bool Enabled { get; set; }
        public float Weight { get; set; }
        public string CurrentCategory { get; set; }
        
        public string LookupContextName { get; set; }
        public Transform DistanceTransformFrom { get; set; }
        public string DistanceTransformFromLookupId { get; set; }
        public Transform DistanceTransformTo { get; set; }
        public string DistanceTransformToLookupId { get; set; }

        public float AnimationDuration { get; set; }
        public List<_PositionAnimation> PositionAnimations { get; set; }
        
        public int DebugDuration { get; set; }
        public Color DebugDistanceColor { get; set; }
        public Color DebugPositionColor { get; set; }
        public object DebugObject { get; set; }

        public void Play() {
            m_TimeElapsed = 0;
        }
		
		/// <summary>
		/// Transforms already assigned are kept. Only null ones are resolved by their lookup ids,
		/// from the context named by LookupContextName.
		/// </summary>
		public void ComputeBaseDistance() {
			var context = Context.ContextService.GetContext(LookupContextName);
            
            if (DistanceTransformFrom == null) {
                DistanceTransformFrom = context.Resolve<Transform>(DistanceTransformFromLookupId);
            }

            if (DistanceTransformTo == null) {
                DistanceTransformTo = context.Resolve<Transform>(DistanceTransformToLookupId);
            }

            // If either transform is still missing, the base distance is 0.
            if (DistanceTransformFrom == null || DistanceTransformTo == null) {
                m_BaseDistance = 0;
                return;
            }

            m_BaseDistance = (DistanceTransformFrom.position - DistanceTransformTo.position).magnitude;
        }

        public void ComputeState(ref Vector3 position, ref Vector3 forward, ref float fov) {
            // A zero duration leaves the camera untouched and also keeps the elapsed time from
            // advancing, so the behaviour never disables itself.
            if (AnimationDuration == 0) {
                return;
            }

            var u = m_TimeElapsed / AnimationDuration;
            var changeInTime = Time.deltaTime;

            var rightPositionAnimation = default(_PositionAnimation);
            var localPositionOffset = Vector3.zero;

            int positionAnimationFilter = this.ExtractObjectBelowDistanceFromList(CurrentCategory, m_BaseDistance, PositionAnimations, out rightPositionAnimation);
            if (positionAnimationFilter != -1) {
                switch (positionAnimationFilter) {
                    case 0: {
                        localPositionOffset = new Vector3(
                            rightPositionAnimation.Time2LocalXOffset.Evaluate(u),
                            rightPositionAnimation.Time2LocalYOffset.Evaluate(u),
                            rightPositionAnimation.Time2LocalZOffset.Evaluate(u)
                        );
                    break;
                    }
                }
            }

            // LookRotation sends local z along forward and keeps local y toward world up, so the
            // curves give right, up and forward offsets relative to the camera.
            var worldPositionOffset = Quaternion.LookRotation(forward, Vector3.up) * localPositionOffset;
            position += worldPositionOffset;

            // Time advances whenever ComputeState gets past the duration check, with or without a
            // matching animation, and only Play rewinds it.
            m_TimeElapsed += Clock.deltaTime;
            if (m_TimeElapsed > AnimationDuration) {
                Enabled = false;
            }

            
        }

        /// <summary>
        /// The explicit interface members expose the public fields, so the generic lookup helpers
        /// can read distance and category.
        /// </summary>
        [Serializable]
        public struct _PositionAnimation : IHasDistanceAndCategory {
            public string Category;
            public float Distance;
            public AnimationCurve Time2LocalXOffset;
            public AnimationCurve Time2LocalYOffset;
            public AnimationCurve Time2LocalZOffset;

            float IHasDistanceAndCategory.Distance {
                get { return Distance; }
            }

            string IHasDistanceAndCategory.Category {
                get { return Category; }
            }
		}

        /// <summary>
        /// Expects items in ascending Distance and ignores category. Returns -1 for a null or empty
        /// list. Returns 0 with only left set when there is one item or the distance is outside the
        /// range, clamped to the nearest end. Returns 1 with left and right bracketing the
        /// distance. For distances 2, 5 and 10: 7 gives 5 and 10, 1 gives 2, and 12 gives 10.
        /// </summary>
        private int ExtractObjectDependingOnDistanceFromList<TType>(float distance, List<TType> items, out TType left, out TType right) where TType : IHasDistanceAndCategory {
            if (items == null || items.Count == 0) {
                left = default(TType);
                right = default(TType);
                return -1;
            }

            // Only one element, nothing to compare.
            if (items.Count == 1) {
                left = items[0];
                right = default(TType);
                return 0;
            }

            // Outside minimum range.
            if (items[0].Distance >= distance) {
                left = items[0];
                right = default(TType);
                return 0;
            }

            // Outside maximum range.
            if (items[items.Count - 1].Distance <= distance) {
                left = items[items.Count - 1];
                right = default(TType);
                return 0;
            }

            // Between two elements.
            for (int it = 0; it < items.Count - 1; ++it) {
                if (items[it].Distance <= distance) {
                    if (items[it + 1].Distance > distance) {
                        left = items[it];
                        right = items[it + 1];
                        return 1;
                    }
                }
            }

            left = default(TType);
            right = default(TType);
            return -1;
        }

        /// <summary>
        /// Among items of the given category, sorted by Distance, returns 0 with the first whose
        /// Distance is at least the given distance, or -1 with a default when none qualifies. For
        /// distances 2, 5 and 10, a distance of 4 picks 5, and 12 finds nothing.
        /// </summary>
        private int ExtractObjectBelowDistanceFromList<TType>(string category, float distance, List<TType> items, out TType left) where TType : IHasDistanceAndCategory {
            if (items == null || items.Count == 0) {
                left = default(TType);
                return -1;
            }

            // A single item is returned whenever its category matches, without comparing its
            // distance.
            if (items.Count == 1) {
                if (items[0].Category == category) {
                    left = items[0];
                    return 0;
                }
                else {
                    left = default(TType);
                    return -1;
                }
            }

            var finalItemList = items.Where(it => it.Category == category).OrderBy(it => it.Distance);
            foreach (var it in finalItemList){
                if ( it.Distance >= distance ) {
                    left = it;
                    return 0;
                }
            }

            left = default(TType);
            return -1;
        }

        public interface IHasDistanceAndCategory {
            float Distance { get; }
            string Category { get; }
        }

        /// <summary>
        /// Set by ComputeBaseDistance, and stays 0 until that runs.
        /// </summary>
        private float m_BaseDistance;
        private float m_TimeElapsed;
    }
}
