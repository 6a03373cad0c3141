/*
 * Copies the inspector's references and animator damping onto the wrapped defender motion
 * controller each time Unity deserializes this component, and forwards Unity's per-frame update to
 * that controller. The idle stance list is stored as key/value structs because Unity cannot
 * serialize a dictionary, and it is rebuilt into the controller's dictionary on every
 * deserialization.
 */
using System;
using UnityEngine;
using LorriTra.Context;
using UnityEngine.AI;
namespace LorriTra.AI
{
    public class DefenderMotionControllerView : ContextInjectionBase<DefenderMotionController>, ISerializationCallbackReceiver
    {
        // Inspector Properties
        [SerializeField][Header("Properties")]
        Transform m_Transform = null;
        [SerializeField]
        NavMeshAgent m_NavMeshAgent = null;

        // Inspector Animator

        [Header("Animator")]
        [SerializeField]
        Animator m_Animator = null;
        [SerializeField]
        float m_AnimatorVelocityXDamping = 1;
        [SerializeField]
        float m_AnimatorVelocityYDamping = 1;
        [Serializable]
        struct _StringPair
        {
            public string key;
            public AnimatorPropertyDefinition[] value;
        }
        [SerializeField]
        _StringPair[] m_IdleStanceMapping = new _StringPair[0];

        public DefenderMotionController MotionController { get => m_Instance; }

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
            m_Instance.AnimatorVelocityXDamping = m_AnimatorVelocityXDamping;
            m_Instance.AnimatorVelocityYDamping = m_AnimatorVelocityYDamping;

            m_Instance.Transform = m_Transform;
            m_Instance.NavMeshAgent = m_NavMeshAgent;

            // Reuses the controller's existing dictionary when there is one and clears it, so
            // entries removed in the inspector do not survive a reload; a repeated key keeps the
            // value of its last occurrence.
            m_Instance.IdleStanceMapping = m_Instance.IdleStanceMapping ?? new System.Collections.Generic.Dictionary<string, AnimatorPropertyDefinition[]>();
            m_Instance.IdleStanceMapping.Clear();

            foreach (var pair in m_IdleStanceMapping)
            {
                m_Instance.IdleStanceMapping[pair.key] = pair.value;
            }

            m_Instance.DebugObject = this;
        }
        public void OnBeforeSerialize()
        {
        }

        #endregion
    }

}
