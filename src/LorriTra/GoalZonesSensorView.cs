using LorriTra.Context;
using LorriTra.Diagnostics;
using System.Diagnostics;
using UnityEngine;

namespace LorriTra
{
    /// <summary>
    /// Runs in edit mode so the zones are recomputed and drawn while editing the scene.
    /// </summary>
    [ExecuteInEditMode()]
    public class GoalZonesSensorView : ContextDefinitionBase<GoalZonesSensor, GoalZonesSensor>, ISerializationCallbackReceiver
    {
        // Properties
        [Header("Properties")]
        [SerializeField]
        string m_GoalKeeperTransformId = "GoalKeeper";
        [SerializeField]
        string m_GoalRightId = "GoalRight";
        [SerializeField]
        string m_GoalLeftId = "GoalLeft";

        // Debug
        [Header("Debug")]
        [SerializeField]
        float m_YDisplay = 5;
        [SerializeField]
        float m_ZDisplay = 2;

        public GoalZonesSensor Sensor { get => m_Instance; }

        // Serialize-Deserialize
        public void OnAfterDeserialize()
        {
            // The ids are the context keys that the sensor uses to resolve the keeper and post
            // transforms.
            m_Instance.GoalKeeperTransformId = m_GoalKeeperTransformId;
            m_Instance.GoalLeftPointId = m_GoalLeftId;
            m_Instance.GoalRightPointId = m_GoalRightId;
        }
        public void OnBeforeSerialize()
        {
        }

        // Debug
        void Update()
        {
            // Marca os dados como sujo para gerar um rebuild dos dados, caso haja alguma alteração do transform
            m_Instance.SetZoneInfoDirty();
        }
        /// <summary>
        /// Conditional("DEBUG") removes calls to this method when DEBUG is not defined.
        /// </summary>
        [Conditional("DEBUG")]
        void OnDrawGizmos()
        {
            var prevMatrix = Gizmos.matrix;

            // Linha entre as traves do gol
            if (m_Instance.GoalLeftPoint != null && m_Instance.GoalRightPoint != null)
            {
                DebugService.DrawLine(this, GetType().Name, m_Instance.GoalLeftPoint.position, m_Instance.GoalRightPoint.position, Color.green);
            }

            // Linhas das zonas
            var infos = m_Instance.GetZoneInfos();
            // Each zone is drawn as a box along its segment, with axis lines, end spheres and its
            // weight as text.
            for (int i = 0; i < infos.Length; i++)
            {
                // Calcula o ponto do meio do segmento
                var middle = (infos[i].from + infos[i].to) * 0.5f;

                // Calcula as direções
                var forward = infos[i].to - infos[i].from;
                var up = Vector3.up;
                // If a zone has zero length, forward is zero, so the axes and LookRotation are
                // degenerate.
                var right = Vector3.Cross(forward, up);
                Vector3.OrthoNormalize(ref forward, ref up, ref right);

                // Desenha as direções
                DebugService.DrawLine(this, GetType().Name, middle, middle + forward * 3, Color.red);
                DebugService.DrawLine(this, GetType().Name, middle, middle + up * 3, Color.green);
                DebugService.DrawLine(this, GetType().Name, middle, middle + right * 3, Color.blue);

                // Desenha o cubo que limita a área de ação de um defensor
                DebugService.DrawCube(this, GetType().Name, middle, Quaternion.LookRotation(-right, up), Vector3.one, new Vector3(((infos[i].to - infos[i].from).magnitude), m_YDisplay, m_ZDisplay), new Color(Mathf.Cos(i * Mathf.PI), Mathf.Sin(i * Mathf.PI), 1, 0.5f));

                // Desenha as esfera de cada ponto
                DebugService.DrawSphere(this, GetType().Name, infos[i].from, 0.3f, Color.blue);
                DebugService.DrawSphere(this, GetType().Name, infos[i].to, 0.3f, Color.blue);

                // Desenha um texto próxima da zona
                DebugService.DrawTextAt(this, GetType().Name, middle, infos[i].weight.ToString("F2"), Color.white);
            }
        }
    }
}
