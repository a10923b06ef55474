/*
 * Keeps a reusable supply of objects in a thread-safe bag. GetObject hands back an idle object or
 * makes a new one with the generator. PutObject returns an object to the bag. Items are not reset,
 * and the pool has no size limit.
 */
using System;
using System.Collections.Concurrent;

namespace Lantedor.Sdk.Rest.Client.Helpers
{
    public class ObjectPool<T> : IObjectPool
    {
        private ConcurrentBag<T> _objects;

        private Func<T> _objectGenerator;

        public ObjectPool(Func<T> objectGenerator)
        {
            if (objectGenerator == null)
                throw new ArgumentNullException("objectGenerator");

            _objects = new ConcurrentBag<T>();
            _objectGenerator = objectGenerator;
        }

        public T GetObject()
        {
            T item;
            if (_objects.TryTake(out item))
                return item;

            return _objectGenerator.Invoke();
        }

        public void PutObject(T item)
        {
            _objects.Add(item);
        }

        /// <summary>
        /// Counts only idle objects in the bag, not every object the generator has made.
        /// </summary>
        public int Count
        {
            get
            {
                return _objects.Count;
            }
        }
    }
}
