using System;
using System.Collections.Generic;
using LorriTra.Context;
using LorriTra.Diagnostics;
using UnityEngine;

namespace LorriTra
{
    /// <summary>
    /// Evaluate target for goal kick from all scene context values
    /// - GoalZonesSensor : to detect current zone and filter positions to shoot at
    /// - GoalLeft & GoalRightTransform : localize goal shooting zone
    /// - ShooterTransform : localize shooter
    /// 
    /// Whenever weight curves are set, the order will be the following :
    /// 1) GoalZone weight Curve evaluation, filtering where we should shoot (in / out of zone)
    /// 2) GoalPosition weight Curve evaluation, Side and Face angle calculation
    /// 
    /// Target computed :
    /// - Shooting Target is the center of the "valid/selected" goal zone
    /// - But for gameplay purposes, target position is shifted from current ball position.
    /// </summary>
    public class GoalKickTargetEvaluator : IPositionTargetEvaluator
    {
        #region Context

        public string GoalZonesSensor_Name { get; set; }

        [InjectWith("GoalZonesSensor_Name")]
        public GoalZonesSensor GoalZonesSensor { get; set; }


        public string BallRigidbody_Name { get; set; }

        [InjectWith("BallRigidbody_Name")]
        public Rigidbody BallRigidbody { get; set; }

        public string GoalLeftTransform_Name { get; set; }

        [InjectWith("GoalLeftTransform_Name")]
        public Transform GoalLeftTransform { get; set; }


        public string GoalRightTransform_Name { get; set; }

        [InjectWith("GoalRightTransform_Name")]
        public Transform GoalRightTransform { get; set; }


        public string ShooterTransform_Name { get; set; }

        [InjectWith("ShooterTransform_Name")]
        public Transform ShooterTransform { get; set; }

        #endregion


        #region Properties
        public Dictionary<string, CurveData> GoalZoneWeights { get; set; }

        public Dictionary<string, CurveData> GoalPositionWeights { get; set; }

        #endregion

        #region Debugging

        public bool DebugShow { get; set; }

        public int DebugDuration { get; set; }

        public object DebugObject { get; set; }

        #endregion

        #region IPositionTargetEvaluator implementation

        /// <summary>
        /// Returns null when any goal post or shooter transform is missing; GoalZonesSensor is not
        /// checked and must be set.
        /// </summary>
        public Vector3? Evaluate()
        {
            if (GoalLeftTransform == null)
            {
                Logger.LogWarning(this,
                    "Missing GoalLeftTransform"
                    , "WR000");
                return null;
            }
            if (GoalRightTransform == null)
            {
                Logger.LogWarning(this,
                    "Missing GoalRightTransform"
                    , "WR000");
                return null;
            }
            if (ShooterTransform == null)
            {
                Logger.LogWarning(this,
                    "Missing ShooterTransform"
                    , "WR000");
                return null;
            }

            // All zones info will be evaluated
            var zones = GoalZonesSensor.GetZoneInfos();
            // Each zone's score is its curve-mapped zone weight plus its curve-mapped position
            // weight from SegmentProjectionEvaluator.
            var weightedZones = new float[zones.Length];


            for (int i = 0; i < zones.Length; ++i)
            {

                var middleBasePosition = (zones[i].from + zones[i].to) * .5f;
                var weightZone = zones[i].weight;

                if (DebugShow)
                {
                    DebugService.DrawTextAt(DebugObject, "GoalKickTargetEvaluator", middleBasePosition, string.Format("[{0}]:{1:F2}", zones[i].type, weightZone), Color.green, DebugDuration);
                }
                if (GoalZoneWeights != null && GoalZoneWeights.ContainsKey(zones[i].type))
                {
                    // Zones without a curve keep their raw weight unchanged.
                    weightZone = GoalZoneWeights[zones[i].type].Evaluate(weightZone);
                }

                if (DebugShow)
                {
                    DebugService.DrawTextAt(DebugObject, "GoalKickTargetEvaluator", middleBasePosition + Vector3.up * .3f, string.Format("[{0}]:{1:F2}", zones[i].type, weightZone), Color.green * .8f, DebugDuration);
                }

                // save a first weight
                weightedZones[i] = weightZone;

                var positionWeight = SegmentProjectionEvaluator.GetWeightForPosition(middleBasePosition, zones[i].type, GoalLeftTransform.position, GoalRightTransform.position, ShooterTransform.position);

                var middlePath = (middleBasePosition + ShooterTransform.position) * .5f;

                if (DebugShow)
                {
                    DebugService.DrawLine(DebugObject, "GoalKickTargetEvaluator", middleBasePosition, ShooterTransform.position, Color.red, DebugDuration);
                    DebugService.DrawTextAt(DebugObject, "GoalKickTargetEvaluator", middlePath, string.Format("[{0}]:{1:F2}", zones[i].type, positionWeight), Color.red, DebugDuration);
                }

                if (GoalPositionWeights != null && GoalPositionWeights.ContainsKey(zones[i].type))
                {
                    positionWeight = GoalPositionWeights[zones[i].type].Evaluate(positionWeight);
                }

                if (DebugShow)
                {
                    DebugService.DrawTextAt(DebugObject, "GoalKickTargetEvaluator", middlePath + Vector3.up * .3f, string.Format("[{0}]:{1:F2}", zones[i].type, positionWeight), Color.red, DebugDuration);
                }

                // Both terms are added, so a zone scores high through either its zone weight or
                // its position weight.
                weightedZones[i] += positionWeight;

            }

            var selectedIdx = 0;
            var maxWeight = float.MinValue;
            for (int i = 0; i < weightedZones.Length; ++i)
            {
                // Using >= makes the last zone win ties; selectedIdx stays 0 when there are no
                // zones.
                if (weightedZones[i] >= maxWeight)
                {
                    selectedIdx = i;
                    maxWeight = weightedZones[i];
                }
            }

            // The pick draws in [0, sum of scores) and walks the zones in sensor order with a
            // running total; the first zone whose running total exceeds the draw is selected, so
            // each zone's chance follows its score. If none is selected, the highest-scoring
            // zone from the previous loop is kept.
            var totalWeight = 0f;
            for (int i = 0; i < weightedZones.Length; ++i)
            {
                totalWeight += Mathf.Max(0f, weightedZones[i]);
            }
            var zoneWeight = UnityEngine.Random.Range(0, totalWeight);
            var cumulativeWeight = 0f;
            for (int i = 0; i < weightedZones.Length; ++i)
            {
                cumulativeWeight += Mathf.Max(0f, weightedZones[i]);
                if (zoneWeight < cumulativeWeight)
                {
                    selectedIdx = i;
                    break;
                }
            }

            if (DebugShow)
            {
                DebugService.DrawTextAt(DebugObject, "GoalKickTargetEvaluator", ShooterTransform.position, string.Format("[0;{0:F2}[ = {1:F2} (zone: {2})", totalWeight, zoneWeight, zones[selectedIdx].type), Color.blue, DebugDuration);
            }

            // With no zones, this indexing throws because selectedIdx is still 0.
            var selectedPosition = (zones[selectedIdx].from + zones[selectedIdx].to) * .5f;
            if (BallRigidbody != null)
            {
                // Only the height is taken from the ball; x and z stay at the centre of the zone.
                selectedPosition = new Vector3(selectedPosition.x, BallRigidbody.position.y, selectedPosition.z);
            }
            Logger.LogFormat(this, "Chosen zone for shooting: " + zones[selectedIdx].type);

            return selectedPosition;
        }

        #endregion

    }
}
