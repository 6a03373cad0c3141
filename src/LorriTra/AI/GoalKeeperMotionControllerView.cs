/*
 * Holds the goalkeeper's inspector settings, grouped as common, idle, patrol and dive, and pushes
 * them into the wrapped goalkeeper motion controller each time Unity deserializes the component.
 * The controller's setters then pass each value on to its sub-controllers. Unity's per-frame
 * update is forwarded to that controller as well.
 */
using System;
using UnityEngine;
using LorriTra.Context;
using UnityEngine.AI;
namespace LorriTra.AI
{
    public class GoalKeeperMotionControllerView : ContextInjectionBase<GoalKeeperMotionController>, ISerializationCallbackReceiver
    {
        // Inspector Common
        [Header("Common")]
        [SerializeField]
        Animator m_Animator = null;
        [SerializeField]
        Transform m_Transform = null;

        // Inspector Idle
        [Serializable]
        struct _IdleStanceMapping
        {
            /// <summary>
            /// key is the idle stance name; value holds the animator property definitions stored
            /// for that stance.
            /// </summary>
            public string key;
            public AnimatorPropertyDefinition[] value;
        }
        [Header("Idle")]
        [SerializeField]
        _IdleStanceMapping[] m_IdleStanceMapping = new _IdleStanceMapping[0];

        // Inspector Patrol
        [Header("Patrol")]
        [SerializeField]
        NavMeshAgent m_NavMeshAgent = null;
        [SerializeField]
        float m_AnimatorVelocityXDamping = 0;
        [SerializeField]
        float m_AnimatorVelocityYDamping = 0;

        // Inspector Dive
        [Header("Dive")]
        [SerializeField]
        int m_DiveCooldown = 0;

        public GoalKeeperMotionController MotionController { get => m_Instance; }

        #region Termino do Carregamento

        void Update()
        {
            // Atualiza o estado da máquina
            m_Instance.Update();
        }

        #endregion
        #region Serialization Callback

        // Atualiza a instância com os valores setados no Inspector
        public void OnAfterDeserialize()
        {
            m_Instance.Animator = m_Animator;
            m_Instance.Transform = m_Transform;

            // Reuses and clears the existing dictionary so stale stances vanish; a null inspector
            // array leaves it empty, and a repeated key keeps its last value.
            m_Instance.IdleStanceMapping = m_Instance.IdleStanceMapping ?? new System.Collections.Generic.Dictionary<string, AnimatorPropertyDefinition[]>();
            m_Instance.IdleStanceMapping.Clear();
            if (m_IdleStanceMapping != null)
            {
                for (int i = 0; i < m_IdleStanceMapping.Length; i++)
                {
                    m_Instance.IdleStanceMapping[m_IdleStanceMapping[i].key] = m_IdleStanceMapping[i].value;
                }
            }

            m_Instance.NavMeshAgent = m_NavMeshAgent;
            m_Instance.AnimatorVelocityXDamping = m_AnimatorVelocityXDamping;
            m_Instance.AnimatorVelocityYDamping = m_AnimatorVelocityYDamping;

            m_Instance.DiveCooldown = m_DiveCooldown;
            
            // Gives the controller this view as its debug object, which the controller forwards to
            // its patrol and idle parts.
            m_Instance.DebugObject = this;
        }
        public void OnBeforeSerialize()
        {
        }

        #endregion
    }

}
