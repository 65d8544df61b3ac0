using System.Threading.Tasks;

namespace Families.Core.Services.Storage
{
    /// <summary>
    /// IStorageService is the interface needed to implement for storing data..
    /// </summary>
    public interface IStorageService
    {
        /// <summary>
        /// Loads the object from store async.
        /// </summary>
        /// <returns>The object from store async.</returns>
        /// <param name="key">Key.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        Task<T> LoadObjectFromStoreAsync<T>(string key);

        /// <summary>
        /// Stores the object into store.
        /// </summary>
        /// <returns>Void.</returns>
        /// <param name="keyName">Key name.</param>
        /// <param name="objectToStore">Object to store.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        Task StoreObjectIntoStoreAsync<T>(string keyName, T objectToStore);

        /// <summary>
        /// Removes the object from store async.
        /// </summary>
        /// <returns>The object from store async.</returns>
        /// <param name="keyToRemove">Key to remove.</param>
        Task RemoveObjectFromStoreAsync(string keyToRemove);
    }
}
