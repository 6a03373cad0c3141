namespace LorriTra
{
    /// <summary>
    /// A DisplayLogic with a value property
    /// </summary>
    public interface IValueDisplayLogic<TType>
        : IDisplayLogic
    {
        /// <summary>
        /// The value to display in the bindings
        /// </summary>
        TType value { get; set; }
    }
}
