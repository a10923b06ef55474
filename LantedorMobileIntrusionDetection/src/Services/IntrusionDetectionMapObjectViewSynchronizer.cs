/*
 * Keeps the map objects on screen in step with live state updates for the intrusion entities they
 * link to. Adding map objects records them in the tracker, downloads their entities and asks the
 * notifier to listen to them. Removing them stops listening once an entity has no map objects
 * left. A single-slot semaphore serializes these add and remove calls, so two of them never change
 * the tracker at once. From construction until Dispose, the notifier's state-change event is
 * routed to the handler aggregator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.IntrusionDetection.Interfaces.Services;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Workspace.EntitySynchronization.StateChange;

namespace Lantedor.Mobile.IntrusionDetection.Services
{
    class IntrusionDetectionMapObjectViewSynchronizer : IIntrusionDetectionMapObjectViewSynchronizer, IDisposable
    {
        private readonly IEntityMapObjectTracker _entityMapObjectTracker;
        private readonly IIntrusionEntityStateChangeNotifier _entityStateChangeNotifier;
        private readonly ISecurityCenterClient _scClient;
        private readonly IIntrusionEntityStateChangeHandlerAggregator _handlerAggregator;
        private readonly IIntrusionEntityDownloader _intrusionEntityDownloader;
        /// <summary>
        /// Initial count 1, so it acts as an async mutex for the three public tracking methods.
        /// </summary>
        private readonly SemaphoreSlim _addRemoveMapObjectsLock;

        public IntrusionDetectionMapObjectViewSynchronizer(IWorkspaceSecurityCenterClient scClient,
            IEntityMapObjectTracker entityMapObjectTracker,
            IIntrusionEntityStateChangeNotifier entityStateChangeNotifier,
            IIntrusionEntityStateChangeHandlerAggregator entityStateChangeHandlerAggregator,
            IIntrusionEntityDownloader intrusionEntityDownloader)
        {
            _scClient = scClient;
            _entityMapObjectTracker = entityMapObjectTracker;
            _handlerAggregator = entityStateChangeHandlerAggregator;
            _entityStateChangeNotifier = entityStateChangeNotifier;
            // Subscribing here means state changes reach the aggregator as soon as anything is
            // listened to; Dispose removes this handler.
            _entityStateChangeNotifier.MeaningfulEntityStateChanged += _handlerAggregator.OnStateChange;
            _intrusionEntityDownloader = intrusionEntityDownloader;
            _addRemoveMapObjectsLock = new SemaphoreSlim(1);
        }

        public async Task KeepTrackOfAsync(IEnumerable<IMapObject> mapObjects)
        {
            try
            {
                await _addRemoveMapObjectsLock.WaitAsync();
                // Map objects already present in the tracker are skipped, so a repeated call does
                // not download or listen to them again.
                var newMapObjects = mapObjects.Where(mapObject => !_entityMapObjectTracker.IsTracked(mapObject))
                    .ToArray();

                // Tracking happens before the download, and the inner catch reverses it if the
                // download or the listen step throws.
                newMapObjects.ForEach(_entityMapObjectTracker.Track);

                try
                {
                    // Example: two new map objects both linked to entity E give one ID, since
                    // GetEntityIds collapses duplicates into a set.
                    var entityIds = GetEntityIds(newMapObjects);

                    var intrusionEntities = await _intrusionEntityDownloader.GetEntitiesAsync(entityIds);

                    // Exceptions are traced and swallowed, so callers never see failures. A download
                    // or listen failure untracks the new objects so a later call can retry them.
                    await _entityStateChangeNotifier.ListenToAsync(intrusionEntities);
                }
                catch
                {
                    foreach (var newMapObject in newMapObjects)
                        _entityMapObjectTracker.UntrackMapObject(newMapObject);
                    // Rethrowing hands the failure to the outer catch, which traces it.
                    throw;
                }
            }
            catch (Exception e)
            {
                _scClient.DiagnosticManager.TraceLocal("Error", nameof(IntrusionDetectionMapObjectViewSynchronizer),
                    "An exception was thrown while tracking map objects", e);
            }
            finally
            {
                // Releasing in the finally means an exception does not leave later calls waiting
                // on the lock.
                _addRemoveMapObjectsLock.Release();
            }
        }

        public async Task KeepTrackOfAsync(IMapObject mapObject)
        {
            // Wraps the single map object in an array and goes through the same locked path.
            await KeepTrackOfAsync(new[] { mapObject });
        }

        public async Task StopKeepingTrackOfAsync(IMapObject mapObject)
        {
            Guid entityId = default;
            try
            {
                await _addRemoveMapObjectsLock.WaitAsync();
                
                if (mapObject.Link is Guid mapObjectEntityId)
                {
                    entityId = mapObjectEntityId;
                    // Returns early, before untracking, when the linked entity is not tracked; the
                    // finally still releases the lock.
                    if (!_entityMapObjectTracker
                        .IsEntityTracked(entityId)) //This shouldn't happen. It's only a fail safe.
                        return;
                }

                // Example: entity E has map objects A and B. Removing A leaves B, so E stays
                // tracked and is still listened to. Removing B empties E's set, the tracker drops
                // E, and listening stops.
                _entityMapObjectTracker.UntrackMapObject(mapObject);
                if (!_entityMapObjectTracker.IsEntityTracked(entityId))
                    await _entityStateChangeNotifier.StopListeningToAsync(entityId);
            }
            catch (Exception e)
            {
                _scClient.DiagnosticManager.TraceLocal("Error", nameof(IntrusionDetectionMapObjectViewSynchronizer),
                    "An exception was thrown while forgetting about map objects", e);
            }
            finally
            {
                _addRemoveMapObjectsLock.Release();
            }
        }

        public async Task StopKeepingTrackOfAllAsync()
        {
            try
            {
                await _addRemoveMapObjectsLock.WaitAsync();
                // Iterates over a snapshot of the keys, which is what lets UntrackEntity modify
                // the tracker inside the loop.
                foreach (Guid entityBeingListenedTo in _entityMapObjectTracker.GetEntitiesBeingTracked())
                {
                    _entityMapObjectTracker.UntrackEntity(entityBeingListenedTo);
                    // If this throws, the loop ends and the remaining entities stay tracked; the
                    // catch only traces the error.
                    await _entityStateChangeNotifier.StopListeningToAsync(entityBeingListenedTo);
                }
            }
            catch (Exception e)
            {
                _scClient.DiagnosticManager.TraceLocal("Error", nameof(IntrusionDetectionMapObjectViewSynchronizer),
                    "An exception was thrown while forgetting about all map objects", e);
            }
            finally
            {
                _addRemoveMapObjectsLock.Release();
            }
        }

        private IEnumerable<Guid> GetEntityIds(IEnumerable<IMapObject> newMapObjects)
        {
            // Links without a value are dropped before the cast to Guid.
            var entityIds = newMapObjects
                .Select(entity => entity.Link)
                .Where(entityId => entityId.HasValue)
                .Cast<Guid>();

            return new HashSet<Guid>(entityIds);
        }

        public void Dispose()
        {
            // Unsubscribes the aggregator before disposing the notifier it was attached to.
            _entityStateChangeNotifier.MeaningfulEntityStateChanged -= _handlerAggregator.OnStateChange;
            _entityStateChangeNotifier.Dispose();
        }
    }
}
