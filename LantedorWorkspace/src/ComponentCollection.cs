using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Lantedor.Workspace
{
    /// <summary>
    /// The component types registered by the modules. A component is made once, the first time
    /// it is asked for.
    /// </summary>
    public sealed class ComponentCollection
    {
        private readonly Func<Type, object> _resolve;
        private readonly List<Type> _types = new List<Type>();
        private readonly Dictionary<Type, object> _instances = new Dictionary<Type, object>();
        private readonly object _lock = new object();

        public ComponentCollection(Func<Type, object> resolve)
        {
            _resolve = resolve;
        }

        /// <summary>
        /// A type is added once; the order of registration is kept.
        /// </summary>
        public void Add(Type componentType)
        {
            lock (_lock)
            {
                if (!_types.Contains(componentType))
                    _types.Add(componentType);
            }
        }

        /// <summary>
        /// The components that are a <typeparamref name="T"/>, in the order they were registered.
        /// </summary>
        public ReadOnlyCollection<T> Get<T>()
        {
            lock (_lock)
            {
                return _types
                    .Where(type => typeof(T).IsAssignableFrom(type))
                    .Select(GetInstance)
                    .Where(instance => instance != null)
                    .Cast<T>()
                    .ToList()
                    .AsReadOnly();
            }
        }

        private object GetInstance(Type type)
        {
            if (!_instances.TryGetValue(type, out var instance))
            {
                instance = _resolve(type);
                _instances[type] = instance;
            }

            return instance;
        }
    }
}
