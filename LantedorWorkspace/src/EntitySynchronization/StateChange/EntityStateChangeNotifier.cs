/*
 * Watches entities through its own entity monitor, built from the client. For each entity it
 * registers two callbacks: one that reports whether no watched property changed, and one that
 * raises MeaningfulEntityStateChanged when some did. The notifier owns the monitor, and Dispose
 * ends all of its watching.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Workspace.EntitySynchronization.Criteria;

namespace Lantedor.Workspace.EntitySynchronization.StateChange
{
    /// <summary>
    /// Watches entities through an entity monitor of the client and raises
    /// <see cref="MeaningfulEntityStateChanged"/> when a property of the criteria changes.
    /// </summary>
    public class EntityStateChangeNotifier : IEntityStateChangeNotifier
    {
        protected readonly IEntityCacheTask _entityCache;
        private readonly EntityStateChangeCriteria _criteria;

        public EntityStateChangeNotifier(IWorkspaceSecurityCenterClient scClient, EntityStateChangeCriteria criteria)
        {
            _entityCache = scClient.BuildEntityMonitor();
            _criteria = criteria;
        }

        public event EventHandler<MeaningfulEntityStateChangeEventArgs> MeaningfulEntityStateChanged;

        /// <summary>
        /// Watches each entity for the changes the valid flags select.
        /// </summary>
        public async Task ListenToAsync(IEnumerable<IEntity> entities, uint validFlags)
        {
            foreach (var entity in entities)
            {
                // The two lambdas take their states in opposite order, and each passes them to
                // GetChangedProperties as (new, old). Entities are registered one at a time, each
                // call awaited before the next.
                await _entityCache.DetectChangeAsync(entity.Id, validFlags,
                    (oldState, newState) => Task.FromResult(_criteria.GetChangedProperties(newState, oldState).Count == 0),
                    (newState, oldState) => NotifyListeners(newState, oldState));
            }
        }

        /// <summary>
        /// This removes every detection registered for that entity on this notifier's monitor.
        /// </summary>
        public Task StopListeningToAsync(Guid entityId)
        {
            return _entityCache.ClearAllDetectionAsync(entityId);
        }

        protected virtual Task NotifyListeners(IEntity newState, IEntity oldState)
        {
            var changedProperties = _criteria.GetChangedProperties(newState, oldState);
            // The changed set is computed again here, and the event is raised only when at least
            // one watched property differs.
            if (changedProperties.Count > 0)
                MeaningfulEntityStateChanged?.Invoke(this, new MeaningfulEntityStateChangeEventArgs(newState, changedProperties));

            return Task.CompletedTask;
        }

        public void Dispose()
        {
            _entityCache?.Dispose();
        }
    }
}
