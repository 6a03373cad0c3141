/*
 * Carries no data; marks string fields that hold a tag name.
 */
using PropertyAttribute = UnityEngine.PropertyAttribute;

namespace LorriTra
{
    public class TagFieldAttribute : PropertyAttribute
    {
        public TagFieldAttribute() {}
    }
}
