using RSG;
using LorriTra.Context;

namespace LorriTra
{
    using _DocumentDB;

    /// <summary>
    /// Static front for the registered IDocumentDB, resolved lazily from the default context.
    /// </summary>
    public static class DocumentDB
    {
        private static IDocumentDB s_Instance = null;
        /// <summary>
        /// Returns true if the DocumentDB instance has been set and is valid to use.
        /// </summary>
        public static bool IsAvailable
        {
            get
            {
                if(s_Instance == null)
                {
                    s_Instance = ContextService.Default.ResolveFirst<IDocumentDB>();
                }

                return s_Instance != null;
            }
        }
        /// <summary>
        /// Loads a value by key.
        /// </summary>
        /// <param name="key">The key of the data to load.</param>
        public static IPromise<TType> LoadAsync<TType>(string key)
        {
            // Returns a null promise, not a rejected one, while no database is registered, so
            // chaining on the result throws.
            return IsAvailable ? s_Instance.LoadAsync<TType>(key) : null;
        }
        /// <summary>
        /// Saves a value with a key. If the key alreay exists the value gets overwritten.
        /// </summary>
        /// <param name="key">The key which should get associated with the value.</param>
        /// <param name="value">The value to save.</param>
        public static IPromise SaveAsync<TType>(string key, TType value)
        {
            return IsAvailable ? s_Instance.SaveAsync<TType>(key, value) : null;
        }
        /// <summary>
        /// Checks if the data, associated with the key exists.
        /// </summary>
        /// <param name="key">The key to check.</param>
        public static bool HasKey(string key)
        {
            // Reports false while no database is registered, the same answer as a missing key.
            return IsAvailable ? s_Instance.HasKey(key) : false;
        }
    }
}
