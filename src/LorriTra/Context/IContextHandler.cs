namespace LorriTra.Context
{
    /// <summary>
    /// A behaviour that allows you to do something when a context is created
    /// </summary>
    public interface IContextHandler
    {
        /// <summary>
        /// Called once the context has been created and is complete.
        /// </summary>
        void OnContextComplete();
    }
}
