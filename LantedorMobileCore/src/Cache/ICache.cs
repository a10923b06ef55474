using System;
using System.Threading.Tasks;

namespace Lantedor.Mobile.Core.Cache
{
    //
    // Summary:
    //     Specifies the priority of a Microsoft.Extensions.Caching.Memory.MemoryCache entry.
    public enum InMemoryCacheItemPriority
    {
        //
        // Summary:
        //     Low priority indicates that the entry should be removed from memory if overall
        //     cache usage is high.
        Low = 0,
        //
        // Summary:
        //     Normal priority indicates that the entry should be removed from memory as needed
        //     to maintain cache size within configured limits and aggressively as needed to
        //     maintain memory usage in high memory usage situations.
        Normal = 1,
        //
        // Summary:
        //     High priority indicates that the entry should be removed from memory only if
        //     additional memory is required.
        High = 2,
        /// <summary>
        /// Never remove priority indicates that the entry should never removed in any cases
        /// </summary>
        NeverRemove = 3
    }

    /// <summary>
    /// A simple cache abstraction for in-memory data structures
    /// </summary>
    /// <seealso cref="System.IDisposable" />
    public interface ICache : IDisposable
    {
        /// <summary>
        /// Tries the find.
        /// </summary>
        /// <typeparam name="TKey">The type of the key.</typeparam>
        /// <typeparam name="TData">The type of the data.</typeparam>
        /// <param name="key">The key.</param>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        bool TryFind<TKey, TData>(TKey key, out TData data);

        /// <summary>
        /// Adds the specified key.
        /// </summary>
        /// <typeparam name="TKey">The type of the key.</typeparam>
        /// <typeparam name="TData">The type of the data.</typeparam>
        /// <param name="key">The key.</param>
        /// <param name="data">The data.</param>
        void Add<TKey, TData>(TKey key, TData data);

        /// <summary>
        /// Gets or creates the specified key.
        /// </summary>
        /// <typeparam name="TKey">The type of the key.</typeparam>
        /// <typeparam name="TData">The type of the data.</typeparam>
        /// <param name="key">The key.</param>
        /// <param name="createItem">The create item.</param>
        /// <param name="entryOptions">The entry options.</param>
        /// <returns></returns>
        Task<TData> GetOrCreate<TKey, TData>(TKey key, Func<Task<TData>> createItem, InMemoryCacheEntryOptions entryOptions = null);

        /// <summary>
        /// Gets or creates the specified key.
        /// </summary>
        /// <typeparam name="TKey">The type of the key.</typeparam>
        /// <typeparam name="TData">The type of the data.</typeparam>
        /// <param name="key">The key.</param>
        /// <param name="createItem">The create item.</param>
        /// <param name="entryOptions">The entry options.</param>
        /// <returns></returns>
        TData GetOrCreate<TKey, TData>(TKey key, Func<TData> createItem, InMemoryCacheEntryOptions entryOptions = null);
    }
}
