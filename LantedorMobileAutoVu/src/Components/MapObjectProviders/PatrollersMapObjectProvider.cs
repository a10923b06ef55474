/*
 * Supplies patroller positions to the map and keeps them current from live server events.
 * QueryAsync fetches the map's dynamic patroller objects through an entity cache and rebuilds a
 * GUID-keyed buffer that later lookups and searches read. Incoming MapObjectUpdateEvent messages
 * update buffered objects in place and queue them in a set. A debouncer then calls
 * OnPerformUpdates, which invalidates every queued object at once and empties the queue. Each
 * collection is guarded by its own lock, and Dispose detaches the event handlers and releases the
 * cache and debouncer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Mobile.AutoVu.Maps;
using Lantedor.Mobile.Client.Model;
using Lantedor.Mobile.Client.Model.Event;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Interface;
using Lantedor.Mobile.Interfaces.Maps;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Maps.Components.MapObjectProviders;
using Lantedor.Sdk.Rest.Client;
using Lantedor.Sdk.Rest.Client.Client.Args;
using Lantedor.Sdk.Rest.Client.Client.Event;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Workspace.Components.Maps;
using Xamarin.Forms;
using Lantedor.Mobile.Interface.Configuration;
using Lantedor.Mobile.Windows.Controls;
using Lantedor.Sdk.Rest.Client.Client.Enumerations;

namespace Lantedor.Mobile.AutoVu.Components.MapObjectProviders
{
    public sealed class PatrollersMapObjectProvider : MapObjectProviderBase, IMapObjectProvider
    {
        private static readonly Guid ComponentId = new Guid("{123DA904-44AC-46BC-87E3-99DA0DC39555}");

        private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;
        private readonly IMapService _mapService;

        /// <summary>
        /// Filled only by QueryAsync; patrollers missing from it receive no live updates.
        /// </summary>
        private readonly Dictionary<Guid, PatrollerMapObject> _buffer = new Dictionary<Guid, PatrollerMapObject>();
        /// <summary>
        /// A set, so several updates for one patroller before the debouncer fires lead to a single
        /// Invalidate.
        /// </summary>
        private readonly HashSet<PatrollerMapObject> _invalidated = new HashSet<PatrollerMapObject>();

        private IEntityCacheTask _cacheTask;
        private Debouncer _debouncer;

        internal PatrollersMapObjectProvider(IWorkspaceSecurityCenterClient scClient,
            IMapService mapService, IAllowedEntityTypeService allowedEntityTypeService) : base(allowedEntityTypeService)
        {
            _workspaceSecurityCenterClient = scClient;
            _mapService = mapService;

            // Every location update funnels into this debouncer, which runs OnPerformUpdates.
            _debouncer = new Debouncer(false, OnPerformUpdates, 1000, 1000);

            _cacheTask = _workspaceSecurityCenterClient.BuildEntityMonitor(1000, 10_000);
            _workspaceSecurityCenterClient.EventReceived += OnEventReceived;
            _workspaceSecurityCenterClient.Connected += OnWorkspaceSecurityCenterClientConnected;

            // Run once now and again on every Connected event, so map type support is rechecked
            // against the feature manager after each connection.
            UpdateSupportedMapObjects();
        }

        protected override IList<string> SupportedEntityTypes
            => new ReadOnlyCollection<string>(new List<string>()
            {
                "Patrollers"
            });

        public event EventHandler<InvalidatedEventArgs> Invalidated;

        public int Priority => 0;

        public Guid UniqueId => ComponentId;

        public bool IsEnabled { get; set; } = true;

        public override bool RequiresGeoReference => true;

        public async Task<IList<IMapObject>> QueryAsync(MapObjectProviderContext context, CancellationToken? token = default)
        {
            IList<IMapObject> result = new List<IMapObject>();

            // Loads the map entity for context.MapId from the entity cache, then asks it only for
            // its dynamic objects of the "Patrollers" type.
            var mapEntity = await _cacheTask.GetEntityAsync<MobileMapEntity>(context.MapId, true);
            var mapObjects = await mapEntity.GetDynamicMapObjectsAsync(new List<string>() { "Patrollers" });

            if (mapObjects != null)
            {
                var ids = new List<Guid>();

                lock (_buffer)
                {
                    // The buffer is replaced, not merged, on each query, so objects from an
                    // earlier query are dropped. A duplicate GuidValue in the returned list makes
                    // Add throw.
                    _buffer.Clear();
                    foreach (var mapObject in mapObjects)
                    {
                        // Objects sitting exactly at latitude 0 and longitude 0 are left out of
                        // both the result and the buffer.
                        if (HasValidPosition(mapObject))
                        {
                            ids.Add(mapObject.GuidValue);

                            var patrollerMapObject = new PatrollerMapObject(UniqueId, mapObject);
                            _buffer.Add(mapObject.GuidValue, patrollerMapObject);

                            result.Add(patrollerMapObject);
                        }
                    }
                }
            }

            // When the map entity returns no object list, the result is empty and the buffer keeps
            // its previous contents.
            return result;
        }

        public Task<List<MapSearcherResult>> SearchAsync(MapSearcherContext context, CancellationToken? token = default)
        {
            var result = new List<MapSearcherResult>();

            IEnumerable<PatrollerMapObject> patrollerMapObjects;
            lock (_buffer)
            {
                // A copy of the value collection is taken under the lock; the loop below runs
                // outside it.
                patrollerMapObjects = new List<PatrollerMapObject>(_buffer.Values);
            }

            foreach (var patroller in patrollerMapObjects)
            {
                // Names are lower-cased before an ordinal Contains against the search text: "Car
                // 12" becomes "car 12" and matches the text "car 1". Entries without a name are
                // skipped.
                if (patroller?.Name?.ToLowerInvariant() is string lowerInvariantName)
                {
                    if (lowerInvariantName.Contains(context.Text))
                    {
                        // Distance is filled only when the searcher knows the current location;
                        // otherwise the result carries null.
                        Distance? distance = context.CurrentLocation == null ? null : GeoTools.GetDistance(context.CurrentLocation, new GeoCoordinate(patroller.Latitude, patroller.Longitude));
                        result.Add(new MapObjectMapSearcherResult(_mapService, patroller, patroller.Name, distance, Enums.Icons.Patroller));
                    }
                }
            }

            return Task.FromResult(result);
        }

        public async Task ClearAsync()
        {
            // After Dispose the cache task is null, so this becomes a no-op.
            if (_cacheTask != null)
            {
                await _cacheTask.ResetAsync();
            }
        }

        private void UpdateSupportedMapObjects()
        {
            // Adds the LPR device and unit map types only when the licence plate management
            // feature is enabled; nothing is removed when it is not.
            if (_workspaceSecurityCenterClient.FeatureManager.IsEnabled(KnownFeatures.LicensePlateManagementId))
            {
                _mapService?.AddMapObjectTypeSupport(EntityTypeId.LPRDevice);
                _mapService?.AddMapObjectTypeSupport(EntityTypeId.LPRUnit);
            }
        }

        private bool HasValidPosition(IMapObject patroller)
        {
            // Only the exact point (0, 0) counts as invalid; latitude 0 with longitude 12.5 is
            // kept.
            return patroller.Latitude != 0 || patroller.Longitude != 0;
        }

        private void OnInvalidated(InvalidatedEventArgs e)
        {
            Invalidated?.Invoke(this, e);
        }

        private void OnEventReceived(object sender, EventReceivedArgs e)
        {
            // Events are matched by their type string and then cast to MapObjectUpdateEvent to
            // read the source, position and running state.
            if (e.Event.EventType == "MapObjectUpdateEvent")
            {
                var mapObjectUpdateEvent = e.Event as MapObjectUpdateEvent;
                OnPatrollerLocationChanged(mapObjectUpdateEvent.SourceEntity, mapObjectUpdateEvent.Latitude, mapObjectUpdateEvent.Longitude, mapObjectUpdateEvent.RunningState);
            }
        }

        private void OnWorkspaceSecurityCenterClientConnected(object sender, ConnectedEventArgs connectedEventArgs)
        {
            UpdateSupportedMapObjects();
        }

        /// <summary>
        /// An async void method has no awaiting caller, so exceptions are caught and traced here.
        /// </summary>
        private async void OnPatrollerLocationChanged(Guid entityId, double latitude, double longitude, string runningState)
        {
            try
            {
                PatrollerMapObject entity;
                lock (_buffer)
                {
                    // Only the lookup runs under the buffer lock; the object itself is then
                    // updated outside it.
                    _buffer.TryGetValue(entityId, out entity);
                }

                // Updates for entities not in the buffer are dropped, such as those filtered out
                // for a (0, 0) position.
                if (entity != null)
                {
                    entity.Latitude = latitude;
                    entity.Longitude = longitude;
                    await entity.SetRunningStateAsync(runningState);

                    // Queued only after the running state is set, so the later Invalidate sees the
                    // new position and state together.
                    lock (_invalidated)
                    {
                        _invalidated.Add(entity);
                    }
                    // Null-conditional, so a call after Dispose has nulled the debouncer does
                    // nothing.
                    _debouncer?.Trigger();
                }
            }
            catch (System.Exception ex)
            {
                Application.Current.Trace("An error has occurred while OnPatrollerLocationChanged", ex, this);
            }

        }

        private void OnPerformUpdates()
        {
            // Invalidate is called while holding the queue lock, so new entries wait until this
            // batch is cleared.
            lock (_invalidated)
            {
                foreach (var entity in _invalidated)
                {
                    entity.Invalidate();
                }
                _invalidated.Clear();
            }
        }

        public void Dispose()
        {
            if (_cacheTask != null)
            {
                _cacheTask.Dispose();
                _cacheTask = null;
            }
            if (_debouncer != null)
            {
                _debouncer.Dispose();
                _debouncer = null;
            }
            if (_workspaceSecurityCenterClient != null)
            {
                _workspaceSecurityCenterClient.EventReceived -= OnEventReceived;
                _workspaceSecurityCenterClient.Connected -= OnWorkspaceSecurityCenterClientConnected;
            }
            _invalidated.Clear();
        }

        /// <summary>
        /// These explicit interface members forward to the base class implementation.
        /// </summary>
        IList<string> IMapObjectProvider.GetSupportedEntityTypes() => base.GetSupportedEntityTypes();

        void IMapObjectProvider.UpdateAllowedEntityType(IList<string> allowedEntityTypes) => base.UpdateAllowedEntityType(allowedEntityTypes);

        bool IMapObjectProvider.IsSupported() => base.IsSupported();
    }
}
