using UnityEngine.UI;

namespace LorriTra
{
    /// <summary>
    /// Mapping collection for a button with an icon and/or a label
    /// </summary>
    public interface IMappingIconLabelButton
        : IMappingButton
    {
        /// <summary>
        /// Either image or label may be unused on a given button, since the button can have an
        /// icon, a label or both.
        /// </summary>
        Image Icon { get; }
        Text Label { get; }
    }
}
