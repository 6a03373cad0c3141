namespace LorriTra
{
    /// <summary>
    /// Mapping collection for a component that contains a Text element
    /// </summary>
    public interface IMappingText
    {
        /// <summary>
        /// Exposes the single Text element that the component's display logic writes into.
        /// </summary>
        UnityEngine.UI.Text Text { get; }
    }
}
