/*
 * Raises per-layer UnityEvents when an Animator changes state. Each frame it compares every
 * layer's current full-path hash with the last one seen, then fires the end event with the old
 * hash and the start event with the new one. OnEnable sizes both event arrays and the hash array
 * to the layer count and zeroes the hashes, and Update relies on that.
 */
using System;
using UnityEngine;
using static LorriTra.TypedUnityEvents;

namespace LorriTra
{
    [RequireComponent(typeof(Animator))]
	[ExecuteInEditMode]
    public class MecanimEvents : MonoBehaviour
    {
        [SerializeField]
        public IntEvent[] onLayerStateStart = new IntEvent[0];

        [SerializeField]
        public IntEvent[] onLayerStateEnd = new IntEvent[0];

        private Animator m_AnimatorComponent;
        private int[] m_LastStateHash = new int[0];

        void OnEnable()
        {
            m_AnimatorComponent = GetComponent<Animator>();
            // Resizing keeps the listeners for existing layers and drops entries beyond the layer
            // count.
            Array.Resize(ref onLayerStateStart, m_AnimatorComponent.layerCount);
            Array.Resize(ref onLayerStateEnd, m_AnimatorComponent.layerCount);
            Array.Resize(ref m_LastStateHash, m_AnimatorComponent.layerCount);
            for (int i=0; i<m_AnimatorComponent.layerCount; ++i)
            {
                if (onLayerStateStart[i] == null) onLayerStateStart[i] = new IntEvent();
                if (onLayerStateEnd[i] == null) onLayerStateEnd[i] = new IntEvent();
            }
            Array.Clear(m_LastStateHash, 0, m_LastStateHash.Length);
        }

        void Update()
        {
            for (int i=0; i<m_LastStateHash.Length; ++i)
            {
                AnimatorStateInfo stateInfo = m_AnimatorComponent.GetCurrentAnimatorStateInfo(i);
                if (!stateInfo.fullPathHash.Equals(m_LastStateHash[i]))
                {
                    // A stored or new hash of 0 fires nothing, so the first frame after OnEnable
                    // raises only start events.
                    if (m_LastStateHash[i] != 0)
                        onLayerStateEnd[i].Invoke(m_LastStateHash[i]);
                    m_LastStateHash[i] = stateInfo.fullPathHash;
                    if (m_LastStateHash[i] != 0)
                        onLayerStateStart[i].Invoke(stateInfo.fullPathHash);
                }
            }
        }
    }
}
