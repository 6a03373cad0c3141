/*
 * Applies a fixed list of Animator parameter values once, after the proxy supplies the Animator
 * and that Animator becomes active and enabled.
 */
#pragma warning disable 0649
using System.Collections;
using UnityEngine;

namespace LorriTra.UI
{
    public class SetAnimatorProperties : MonoBehaviour
    {
        // Attributes
        [Header("Animator")]
        [SerializeField] private SourceProxy m_Proxy = new SourceProxy();
        
        [Header("Property")]
        [SerializeField] private AnimatorPropertyDefinition[] m_Properties = new AnimatorPropertyDefinition[0];
        
        private Animator m_Link;

        // Monobehaviour
        void Start()
        {
            m_Proxy.GetLink<Animator>(link =>
            {
                // A null link leaves the component idle, and no coroutine starts.
                if (link != null)
                {
                    m_Link = link;
                    StartCoroutine(TrySetProperties_Routine());
                }
            });
        }

        // Interface
        private IEnumerator TrySetProperties_Routine()
        {
            // Wait until active !
            while (m_Link != null && !m_Link.isActiveAndEnabled)
            {
                yield return new WaitForSeconds(0.01f);
            }

            // ApplyPropertiesTo skips inactive animators, which is why the loop above polls every
            // 0.01 s. If the Animator is destroyed while waiting, the loop exits and nothing is
            // applied.
            if (m_Link != null && m_Properties != null)
            {
                AnimatorPropertyDefinition.ApplyPropertiesTo(m_Link, m_Properties);
            }
        }
    }
}
