/*
 * Swaps the avatar, mesh and materials on a linked Animator and SkinnedMeshRenderer using named
 * templates set in the inspector. After Unity deserializes the component, the template array is
 * rebuilt into a name-keyed dictionary, and every lookup goes through that dictionary.
 * SetAvatarProperties applies a list of template names in order. SetRandomAvatarPropertiesIn picks
 * one weighted group of names and passes it to SetAvatarProperties. When enabled, Awake applies
 * the default names first and then a random group, so the group overrides the defaults wherever
 * its templates set a field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LorriTra.FootDuel
{
    /// <summary>
    /// A simple MonoBehaviour that combines a skinned mesh renderer and an animator
    /// </summary>
    public class UnitySimpleAvatarCombiner : MonoBehaviour, ISerializationCallbackReceiver
    {
        #region Editor
        #pragma warning disable CS0649
        #pragma warning disable CS0414

        /// <summary>
        /// Source for the lookup dictionary; changes to this array only reach the lookup when
        /// OnAfterDeserialize runs again.
        /// </summary>
        [SerializeField, Header("Definitions")] 
        private _AvatarTemplate[] m_AvatarTemplates = new _AvatarTemplate[0];

        [SerializeField, Header("Links")]
        private SkinnedMeshRenderer m_SkinnedMeshRenderer = null;

        [SerializeField] 
        private Animator m_Animator = null;

        [Serializable]
        public struct _RandomAvatarTemplates
        {
            /// <summary>
            /// Relative chance of this group being picked; it is only counted when the group has at
            /// least one template name.
            /// </summary>
            public float weight;
            public string[] templates;
        }

        [SerializeField, Header("Default")]
        private bool m_SetOnAwake = false;
        [SerializeField]
        private string[] m_DefaultAvatar = new string[0];
        [SerializeField]
        private _RandomAvatarTemplates[] m_RandomTemplates = new _RandomAvatarTemplates[0];
        #pragma warning restore CS0649
        #pragma warning restore CS0414
        #endregion

        [Serializable]
        private struct _AvatarTemplate
        {
            public string name;
            public Avatar avatar;
            public Mesh mesh;
            public Material[] materials;
        }

        /// <summary>
        /// Keyed by template name; if two templates share a name, the later one in the array wins.
        /// </summary>
        private Dictionary<string, _AvatarTemplate> AvatarTemplates = new Dictionary<string, _AvatarTemplate>();
        
        /// <summary>
        /// Later templates override earlier ones only for the fields they set, because a null
        /// avatar, a null mesh or an empty material list leaves the current value in place; for
        /// example, with ["Body", "RedKit"] where RedKit has only materials, the avatar and mesh
        /// come from Body and the materials from RedKit.
        /// </summary>
        public void SetAvatarProperties(params string[] templateIds)
        {
            if (templateIds != null && templateIds.Length > 0)
            {
                for (int i = 0; i < templateIds.Length; i++)
                {
                    var templateId = templateIds[i];
                    // Names with no template are skipped without any error.
                    if (AvatarTemplates.ContainsKey(templateId))
                    {
                        var template = AvatarTemplates[templateId];

                        if (m_Animator != null
                            && template.avatar != null)
                        {
                            m_Animator.avatar = template.avatar;
                        }

                        if (m_SkinnedMeshRenderer != null)
                        {
                            if (template.mesh != null)
                            {
                                m_SkinnedMeshRenderer.sharedMesh = template.mesh;
                            }

                            if (template.materials != null
                                && template.materials.Length > 0)
                            {
                                m_SkinnedMeshRenderer.sharedMaterials = template.materials;
                            }
                        }
                    }
                }
            }
        }

        public void SetRandomAvatarPropertiesIn(_RandomAvatarTemplates[] randomTemplates)
        {
            if (randomTemplates == null || randomTemplates.Length == 0)
            {
                return;
            }

            // Only groups with names add to the total, so an empty group can never be reached by
            // the scan below.
            var totalWeight = 0.0f;
            for (int i = 0; i < randomTemplates.Length; i++)
            {
                if (randomTemplates[i].templates != null
                    && randomTemplates[i].templates.Length > 0)
                {
                    totalWeight += randomTemplates[i].weight;
                }
            }

            // Weights 1 and 3 give a total of 4, and a roll of 2.5 passes the first sum (1) and
            // stops at the second (4), so the second group is picked.
            var rnd = UnityEngine.Random.Range(0.0f, totalWeight);
            var sum = 0.0f;
            var target = default(_RandomAvatarTemplates);
            target.templates = null;
            var foundTarget = false;
            for (int i = 0; i < randomTemplates.Length; i++)
            {
                if (randomTemplates[i].templates != null
                    && randomTemplates[i].templates.Length > 0)
                {
                    sum += randomTemplates[i].weight;
                    // The comparison is <=, so a roll that lands on a boundary picks the earlier
                    // group. A roll of 0 picks the first group that has names, even if its weight
                    // is 0.
                    if (rnd <= sum)
                    {
                        target = randomTemplates[i];
                        foundTarget = true;
                        break;
                    }
                }
            }

            // This is reached when no group qualified, for example when every group is empty
            // (total 0, roll 0). The last entry is then used, and if it has no names nothing is
            // applied.
            if (!foundTarget)
            {
                target = randomTemplates[randomTemplates.Length-1];
            }

            SetAvatarProperties(target.templates);
        }
        
        #region Unity

        private void Awake()
        {
            if (m_SetOnAwake)
            {
                SetAvatarProperties(m_DefaultAvatar);
                SetRandomAvatarPropertiesIn(m_RandomTemplates);
            }
        }

        /// <summary>
        /// The dictionary is cleared first so that templates removed from the array do not linger
        /// in the lookup.
        /// </summary>
        public void OnAfterDeserialize()
        {
            AvatarTemplates.Clear();

            if (m_AvatarTemplates != null)
            {
                for (int i = 0; i < m_AvatarTemplates.Length; i++)
                {
                    AvatarTemplates[m_AvatarTemplates[i].name] = m_AvatarTemplates[i];
                }
            }
        }

        /// <summary>
        /// The dictionary is derived from the array, so there is nothing to write back.
        /// </summary>
        public void OnBeforeSerialize()
        {
        }
        
        #endregion
    }    
}
