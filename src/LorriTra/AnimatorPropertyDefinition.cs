/*
 * Describes one Animator parameter write as serializable data and applies arrays of these
 * definitions. Each definition carries a name, a type and one value field per type, and
 * ApplyPropertiesTo reads only the value field that matches the type.
 */
using System;
using UnityEngine;

namespace LorriTra
{
    [Serializable]
    public class AnimatorPropertyDefinition
    {
        public string propertyName;
        public AnimatorPropertyType propertyType;
        public int intValue;
        public bool boolValue;
        public float floatValue;

        /// <summary>
        /// Returns false and writes nothing when the animator is null or destroyed, inactive or
        /// disabled, or the array is null. Otherwise it applies each entry in array order and
        /// returns true, even for an empty array.
        /// </summary>
        public static bool ApplyPropertiesTo(Animator animator, params AnimatorPropertyDefinition[] properties)
        {
            if (animator != null && animator.isActiveAndEnabled && properties != null)
            {
                for (int i = 0; i < properties.Length; ++i)
                {
                    AnimatorPropertyDefinition property = properties[i];
                    switch (property.propertyType)
                    {
                        case AnimatorPropertyType.Int:
                            animator.SetInteger(property.propertyName, property.intValue);
                            break;

                        case AnimatorPropertyType.Float:
                            animator.SetFloat(property.propertyName, property.floatValue);
                            break;

                        case AnimatorPropertyType.Bool:
                            animator.SetBool(property.propertyName, property.boolValue);
                            break;

                        // Triggers take no value, so intValue, boolValue and floatValue are all
                        // ignored for this type.
                        case AnimatorPropertyType.Trigger:
                            animator.SetTrigger(property.propertyName);
                            break;

                        // Any type outside the four cases is skipped without error.
                        default:
                            break;
                    }
                }
                return true;
            }
            return false;
        }
    }
}
