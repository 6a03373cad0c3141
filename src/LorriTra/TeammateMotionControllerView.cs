/*
 * Copies the inspector's animator, transform and kick cooldown onto the wrapped teammate motion
 * controller each time Unity deserializes this component; unlike the goalkeeper and defender
 * views, it forwards no per-frame update.
 */
using UnityEngine;
using LorriTra.Context;

namespace LorriTra
{
    public class TeammateMotionControllerView : ContextInjectionBase<TeammateMotionController>, ISerializationCallbackReceiver
    {
        [Header("Properties")]
        [SerializeField]
        Animator m_Animator = null;
        [SerializeField]
        Transform m_Transform = null;
        [SerializeField]
        int m_KickCooldown = 500;

        public TeammateMotionController MotionController { get => m_Instance; }

        #region Serialization Callback

        // Atualiza a instância com os valores setados no Inspector
        public void OnAfterDeserialize()
        {
            m_Instance.KickCooldown = m_KickCooldown;
            m_Instance.Animator = m_Animator;
            m_Instance.Transform = m_Transform;
        }
        public void OnBeforeSerialize()
        {
        }

        #endregion
    }

}
