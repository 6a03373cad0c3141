using System.Collections.Generic;
using System.Diagnostics;

using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Serialization;

namespace LorriTra
{
    [ExecuteInEditMode]
    public class BoundVector3Generator : TagValueGeneratorBase
    {
        [Header("Vector Generation")]
        [FormerlySerializedAs("m_Area")]
        [SerializeField]
        private Bounds m_Area = default;

        [SerializeField]
        private float m_MinSpacingBetweenPoints = 0.2f;

        private List<Vector3> m_GeneratorRecord;

        private const int m_MaxChecksBeforePassing = 100;

        private Vector3 GenerateVector()
        {
            return transform.TransformPoint(m_Area.center
                + Vector3.Scale(
                    new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f)),
                    m_Area.size * 0.5f
               ));
        }

        private bool CheckSpacing(Vector3 vector)
        {
            foreach (var prevVector in m_GeneratorRecord)
            {
                if (Vector3.Distance(prevVector, vector) < m_MinSpacingBetweenPoints)
                {
                    return false;
                }
            }

            return true;
        }

        protected override object GenerateSituationData()
        {
            Vector3 vector;
            int iterationCount = 0;
            do
            {
                vector = GenerateVector();
                iterationCount++;
            }
            while (CheckSpacing(vector) == false
                && iterationCount <= m_MaxChecksBeforePassing);

            m_GeneratorRecord.Add(vector);

            return vector;
        }

        #region GIZMOS
        [Conditional("DEBUG")]
        private void OnDrawGizmos()
        {
#if UNITY_EDITOR
            Gizmos.color = m_GizmoColor;
#endif
        }
        #endregion

        #region DEBUG - GIZMO
        [Header("Gizmo")]
        [FormerlySerializedAs("m_GizmoColor")]
        [SerializeField]
        private Color m_GizmoColor = new Color(0, 1, 0, 0.5f);

        public override void PopulateSituationData(SituationData situationData)
        {
            m_GeneratorRecord = new List<Vector3>();
            base.PopulateSituationData(situationData);
        }
        #endregion
    }
}
