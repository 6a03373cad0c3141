namespace LorriTra.Context
{
    /// <summary>
    /// Records how an instance entered the context.
    /// </summary>
    public enum InstanceType
    {
        /// <summary>
        /// The instance was registered in the context
        /// </summary>
        Registered,

        /// <summary>
        /// The instance was injected in the context
        /// </summary>
        Injected
    }
}
