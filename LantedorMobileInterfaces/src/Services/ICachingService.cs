using System.Threading.Tasks;

namespace Lantedor.Mobile.Interfaces.Services
{
    /// <summary>
    /// Cache manager class for handling results cached on disk.
    /// </summary>
    public interface ICachingService
    {
        /// <summary>
        /// Inserts an entry to the cache if it doesn't exist or overrides an existing entry.
        /// The entry is persisted on disk and this operation might take time.
        /// </summary>
        /// <returns>Returns a boolean indicating whether the insertion has succeeded or failed.</returns>
        Task<bool> InsertAsync(ICacheKey key, byte[] data);

        /// <summary>
        /// Attempts to retrieve from cache an item with a given key.
        /// </summary>
        /// <returns>Returns the item if it exists or null if it doesn't.</returns>
        Task<byte[]> TryRetrieveAsync(ICacheKey key);
    }
}
