/*
 * After linking to an avatar combiner, optionally applies the configured avatar templates and then
 * the random template sets to it.
 */
using UnityEngine;
using LorriTra.Context;
namespace LorriTra.FootDuel
{
    public class SetUnitySimpleAvatarCombinerProxy : ProxyBase<UnitySimpleAvatarCombiner>
    {
        [SerializeField]
        [Header("On Link")]
        bool m_SetAvatarOnLink = false;
        [SerializeField]
        string[] m_AvatarTemplates = new string[0];
        [SerializeField]
        UnitySimpleAvatarCombiner._RandomAvatarTemplates[] m_RandomTemplates = new UnitySimpleAvatarCombiner._RandomAvatarTemplates[0];

        protected override void OnAfterLink(UnitySimpleAvatarCombiner linked)
        {
            base.OnAfterLink(linked);
            if (m_SetAvatarOnLink)
            {
                // Each list is applied only when it is non-empty, so with both filled the fixed
                // templates are set first and the random sets afterward.
                if (m_AvatarTemplates != null && m_AvatarTemplates.Length > 0)
                {
                    linked.SetAvatarProperties(m_AvatarTemplates);
                }
                if (m_RandomTemplates != null && m_RandomTemplates.Length > 0)
                {
                    linked.SetRandomAvatarPropertiesIn(m_RandomTemplates);
                }
            }
        }
    }
}
