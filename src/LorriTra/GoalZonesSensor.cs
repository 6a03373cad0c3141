/*
 * Splits a goal mouth into left and right zones at the point where the goalkeeper's position
 * projects onto the line between the posts. The keeper and post transforms are looked up lazily by
 * id through the default context. Zones are recomputed only after a caller marks the data dirty,
 * and the same array is returned each time.
 */
using LorriTra.Context;
using LorriTra.Diagnostics;
using System;
using System.Linq;
using UnityEngine;

namespace LorriTra
{
    public class GoalZonesSensor
    {
        public struct ZoneInfo
        {
            public string type;
            public Vector3 from;
            public Vector3 to;
            public float weight;
        }

        public string GoalKeeperTransformId { get; set; }
        public string GoalLeftPointId { get; set; }
        public string GoalRightPointId { get; set; }

        /// <summary>
        /// Starts with two default entries, so GetZoneInfos returns zeroed zones until the first
        /// dirty recompute succeeds.
        /// </summary>
        private ZoneInfo[] m_ZoneInfos = new ZoneInfo[] { default(ZoneInfo), default(ZoneInfo) };
        private bool m_ZoneInfoIsDirty = false;
        private Transform m_GoalKeeperTransform = null;
        private Transform m_GoalLeftPoint = null;
        private Transform m_GoalRightPoint = null;

        // Resolução de dependências
        public Transform GoalKeeperTransform
        {
            // A null lookup result is not cached, so resolution is retried on each access until it
            // succeeds.
            get
            {
                if (m_GoalKeeperTransform == null)
                {
                    m_GoalKeeperTransform = ContextService.Default.Resolve<Transform>(GoalKeeperTransformId);
                }
                return m_GoalKeeperTransform;
            }
        }
        public Transform GoalLeftPoint { get { return m_GoalLeftPoint ?? (m_GoalLeftPoint = ContextService.Default.Resolve<Transform>(GoalLeftPointId)); } }
        public Transform GoalRightPoint { get { return m_GoalRightPoint ?? (m_GoalRightPoint = ContextService.Default.Resolve<Transform>(GoalRightPointId)); } }
        // Métodos possíveis para o consumidor executar
        public ZoneInfo[] GetZoneInfos()
        {
            if (m_ZoneInfoIsDirty)
            {
                // The flag is cleared before computing, so if a transform is missing the previous
                // values stay until the next SetZoneInfoDirty call.
                m_ZoneInfoIsDirty = false;

                // Recalcula
                ComputeZoneInfos();
            }
            return m_ZoneInfos;
        }
        public void SetZoneInfoDirty()
        {
            m_ZoneInfoIsDirty = true;
        }

        private void ComputeZoneInfos()
        {
            if (GoalKeeperTransform == null || GoalLeftPoint == null || GoalRightPoint == null)
                return;

            // Lógica:
            // Inicialmente, divide o gol em duas zonas que serão usadas pelo defensor em questão

            // Primeiramente determina quem é quem no campo de jogo
            // Pega os pontos de duas molduras
            Vector3 lhs = GoalLeftPoint.position;
            Vector3 rhs = GoalRightPoint.position;

            var dir = rhs - lhs;
            var length = dir.magnitude;
            dir = dir / length;

            var pos = GoalKeeperTransform.position;
            // Fraction of the post-to-post distance covered by the keeper, clamped to 0..1.
            // Example: posts at x=0 and x=10 with the keeper at x=3 give 0.3, a split at x=3, a
            // left weight of 0.3 and a right weight of 0.7. A keeper at x=12 clamps to 1, leaving
            // an empty right zone of weight 0.
            var defenderWeight = Vector3.Dot(pos - lhs, dir) / length;
            defenderWeight = Mathf.Clamp01(defenderWeight);

            var middlePoint = lhs + dir * defenderWeight * length;

            if (m_ZoneInfos.Length != 2)
            {
                System.Array.Resize(ref m_ZoneInfos, 2);
            }

            m_ZoneInfos[0].type = "leftSide";
            m_ZoneInfos[0].from = lhs;
            m_ZoneInfos[0].to = middlePoint;
            m_ZoneInfos[0].weight = defenderWeight;

            m_ZoneInfos[1].type = "rightSide";
            m_ZoneInfos[1].from = middlePoint;
            m_ZoneInfos[1].to = rhs;
            m_ZoneInfos[1].weight = 1 - defenderWeight;
        }

    }

}
