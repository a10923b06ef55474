/*
 * Wraps Microsoft.Extensions.Caching.Memory entry options in a fluent builder, so callers set
 * size, expiration and priority through this project's own types. Each setter forwards to the
 * single internal options object and returns this, so calls can be chained.
 */
using System;
using Microsoft.Extensions.Caching.Memory;

namespace Lantedor.Mobile.Core.Cache
{
    public class InMemoryCacheEntryOptions
    {
        /// <summary>
        /// Starts with a size of 1, so an entry counts as one unit against a size-limited
        /// MemoryCache unless SetSize overrides it.
        /// </summary>
        internal MemoryCacheEntryOptions InternalMemoryCacheEntryOptions = new MemoryCacheEntryOptions().SetSize(1);

        public InMemoryCacheEntryOptions SetSize(int size)
        {
            InternalMemoryCacheEntryOptions.SetSize(size);
            return this;
        }

        public InMemoryCacheEntryOptions SetSlidingExpiration(TimeSpan offset)
        {
            InternalMemoryCacheEntryOptions.SetSlidingExpiration(offset);
            return this;
        }

        public InMemoryCacheEntryOptions SetAbsoluteExpiration(TimeSpan relative)
        {
            InternalMemoryCacheEntryOptions.SetAbsoluteExpiration(relative);
            return this;
        }

        public InMemoryCacheEntryOptions SetPriority(InMemoryCacheItemPriority priority)
        {
            // Any priority not matched below, Normal included, falls back to
            // CacheItemPriority.Normal.
            var p = CacheItemPriority.Normal;
            switch (priority)
            {
                case InMemoryCacheItemPriority.Low:
                    p = CacheItemPriority.Low;
                    break;
                case InMemoryCacheItemPriority.High:
                    p = CacheItemPriority.High;
                    break;
                case InMemoryCacheItemPriority.NeverRemove:
                    p = CacheItemPriority.NeverRemove;
                    break;
            }
            InternalMemoryCacheEntryOptions.SetPriority(p);
            return this;
        }
    }
}
