/*
 * Wraps an injected IMemoryCache behind ICache. TryFind reads an entry and Add stores one. The two
 * GetOrCreate forms return an entry that is already cached, or run the factory to make it and
 * cache the result. Each write takes its expiry settings from an InMemoryCacheEntryOptions, using
 * a fresh default one when the caller passes none.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Caching.Memory;

namespace Lantedor.Mobile.Core.Cache
{
    /// <summary>
    /// ICache over the application's shared IMemoryCache; entries without options take the
    /// defaults of InMemoryCacheEntryOptions.
    /// </summary>
    public class InMemoryCache : ICache
    {
        private readonly IMemoryCache _memoryCache;

        public InMemoryCache(IMemoryCache memoryCache)
        {
            _memoryCache = memoryCache;
        }

        public bool TryFind<TKey, TData>(TKey key, out TData data)
        {
            return _memoryCache.TryGetValue(key, out data);
        }

        public void Add<TKey, TData>(TKey key, TData data)
        {
            // Add overwrites any entry already under the same key and always uses the default
            // options, since it takes no options argument.
            _memoryCache.Set(key, data, new InMemoryCacheEntryOptions().InternalMemoryCacheEntryOptions);
        }

        public Task<TData> GetOrCreate<TKey, TData>(TKey key, Func<Task<TData>> createItem, InMemoryCacheEntryOptions entryOptions = null)
        {
            return _memoryCache.GetOrCreateAsync(key, entry =>
            {
                // The options are applied inside the factory, so they take effect only when the
                // key was missing. An entry already cached keeps its own settings, and createItem
                // is not called.
                entry.SetOptions((entryOptions ?? new InMemoryCacheEntryOptions()).InternalMemoryCacheEntryOptions);
                return createItem();
            });
        }

        public TData GetOrCreate<TKey, TData>(TKey key, Func<TData> createItem, InMemoryCacheEntryOptions entryOptions = null)
        {
            return _memoryCache.GetOrCreate(key, entry =>
            {
                entry.SetOptions((entryOptions ?? new InMemoryCacheEntryOptions()).InternalMemoryCacheEntryOptions);
                return createItem();
            });
        }

        /// <summary>
        /// The store is shared by every ICache, so it is left open.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
