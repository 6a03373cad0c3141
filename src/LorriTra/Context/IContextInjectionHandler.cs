namespace LorriTra.Context
{
    /// <summary>
    /// A behaviour that allows you to do something when the properties injection has completed
    /// </summary>
    public interface IContextInjectionHandler
    {
        /// <summary>
        /// Called after every injectable field and property of the instance has been set.
        /// </summary>
        void OnAllPropertiesInjected();
    }
}
