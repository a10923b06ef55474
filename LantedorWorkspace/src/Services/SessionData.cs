/*
 * Keeps session values in a concurrent dictionary keyed by id and empties it whenever
 * UserLoggedOffEvent is published.
 */
using System;
using System.Collections.Concurrent;
using Lantedor.Mobile.Core.Events;

namespace Lantedor.Workspace.Services
{
    /// <summary>
    /// Session values kept in memory; they are forgotten when the user signs off.
    /// </summary>
    public sealed class SessionData : ISessionData
    {
        private readonly ConcurrentDictionary<Guid, object> _values = new ConcurrentDictionary<Guid, object>();

        public SessionData(IEventAggregator eventAggregator)
        {
            // With a null aggregator nothing subscribes, and the values then outlive a sign-off.
            eventAggregator?.GetEvent<UserLoggedOffEvent>().Subscribe(() => _values.Clear(), true);
        }

        public T Load<T>(Guid id, T defaultValue)
        {
            // A value of another type, or a stored null, gives the default: Save(id, 5) then
            // Load<string>(id, "x") gives "x".
            return _values.TryGetValue(id, out var value) && value is T typed ? typed : defaultValue;
        }

        public void Save<T>(Guid id, T value)
        {
            _values[id] = value;
        }
    }
}
