using RSG;

namespace LorriTra._DocumentDB
{
    /// <summary>
    /// A database of (it)self describing (JSON) documents
    /// </summary>
    public interface IDocumentDB
    {
        /// <summary>
        /// Lets callers test for a key before starting a load.
        /// </summary>
        bool HasKey(string key);
        /// <summary>
        /// The document is deserialised into TType when the promise resolves.
        /// </summary>
        IPromise<TType> LoadAsync<TType>(string key);
        IPromise SaveAsync<TType>(string key, TType value);
    }
}
