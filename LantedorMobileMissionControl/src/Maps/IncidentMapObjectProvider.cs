/*
 * Supplies incident map objects to the map, keyed by incident id in a concurrent dictionary that
 * querying, searching and the incident provider's events all share. QueryAsync builds the entity
 * monitor on first use, then clears and rebuilds the dictionary under a one-slot semaphore, and
 * returns a snapshot. SearchAsync filters that same set by name or display id. Add, remove and
 * location-update events from the provider keep the dictionary in step and raise Invalidated with
 * the added, removed or updated objects. A position comes from the linked entity's map object if
 * one is found, else from the incident's own coordinate; incidents with neither get no map object.
 */
namespace Lantedor.Mobile.MissionControl.Maps
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Lantedor.Extensions;
    using Lantedor.Mobile.Client.Model;
    using Lantedor.Mobile.Core;
    using Lantedor.Mobile.Interface;
    using Lantedor.Mobile.Interfaces.Data;
    using Lantedor.Mobile.Interfaces.Services;
    using Lantedor.Mobile.MissionControl.Pages;
    using Lantedor.Mobile.MissionControl.Pages.ViewModels;
    using Lantedor.Sdk.Rest.Client.Client.Model;
    using Lantedor.Workspace.Components.Maps;
    using Xamarin.Forms;
    using IMapObject = Lantedor.Sdk.Rest.Client.Client.Interfaces.IMapObject;
    using Lantedor.Mobile.Interfaces.Maps;
    using Lantedor.Enums;
    using Lantedor.Sdk.Rest.Client.Client.Interfaces;

    /// <summary>
    /// Provides a way to get map objects to display on the map.
    /// </summary>
    public sealed class IncidentMapObjectProvider : MapObjectProviderBase, IMapObjectProvider
    {
        /// <summary>
        /// The unique identifier
        /// </summary>
        internal static readonly Guid ComponentId = new Guid("{F86820C1-70F7-4B30-B6A4-5526A51C166D}");

        /// <summary>
        /// Written by QueryAsync and by the provider event handlers; the handlers do not take the
        /// semaphore, so the dictionary itself must tolerate concurrent access.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, IMapObject> _currentMapObjects = new ConcurrentDictionary<Guid, IMapObject>();
        private readonly IWorkspaceSecurityCenterClient _client;
        private readonly IIncidentProvider _provider;
        private readonly IMapService _mapService;
        /// <summary>
        /// One-slot lock that keeps QueryAsync's rebuild and SearchAsync's enumeration from
        /// overlapping.
        /// </summary>
        private readonly SemaphoreSlim _mapObjectsSemaphoreSlim = new SemaphoreSlim(1);
        /// <summary>
        /// Set by CreateCache on the first query; BuildCoordinates dereferences it for incidents
        /// with a location entity, so a query must run before such coordinates are built.
        /// </summary>
        private IEntityCacheTask? _cacheTask = null;

        /// <inheritdoc/>
        protected override IList<string> SupportedEntityTypes => new ReadOnlyCollection<string>(new List<string> { "MCIncident" });

        /// <inheritdoc/>
        public int Priority => -1;

        /// <inheritdoc/>
        public Guid UniqueId => ComponentId;

        /// <summary>
        /// Set to true if map object requires geo-reference.
        /// </summary>
        public sealed override bool RequiresGeoReference => true;

        /// <inheritdoc/>
        public event EventHandler<InvalidatedEventArgs>? Invalidated;

        /// <inheritdoc/>
        public bool IsEnabled { get; set; } = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="IncidentMapObjectProvider"/> class.
        /// </summary>
        public IncidentMapObjectProvider(IWorkspaceSecurityCenterClient securityCenterClient, IAllowedEntityTypeService allowedEntityTypeService, IIncidentProvider provider, IMapService mapService)
            : base(allowedEntityTypeService)
        {
            _client = securityCenterClient;

            _provider = provider;
            // These subscriptions are detached again in Dispose.
            _provider.IncidentAdded += OnProviderIncidentAdded;
            _provider.IncidentRemoved += OnProviderIncidentRemoved;
            _provider.IncidentLocationUpdated += OnProviderIncidentLocationUpdated;

            _mapService = mapService;
        }

        /// <inheritdoc/>
        public async Task<IList<IMapObject>> QueryAsync(MapObjectProviderContext context, CancellationToken? token = default)
        {
            // Makes sure the entity monitor exists before any coordinates are built below.
            CreateCache();
            await _mapObjectsSemaphoreSlim.WaitAsync();
            try
            {
                // Each query starts from an empty set, so objects from an earlier map or preview
                // do not carry over.
                _currentMapObjects.Clear();
            
                // A non-empty PreviewEntity means only a single incident is being previewed rather
                // than the full set.
                await _provider.Initialize(context.PreviewEntity != Guid.Empty).ConfigureAwait(false);

                // Loads either the single previewed incident or all incidents; the loop below then
                // reads the provider's Incidents collection.
                var incidents = context.PreviewEntity != Guid.Empty
                    ? (await _provider.Get(context.PreviewEntity)).ObjectToList()
                    : await _provider.GetAll();
            
                foreach (var incident in _provider.Incidents)
                {
                    var mo = await CreateMapObject(context.MapId, incident);
                    // Incidents whose coordinates cannot be resolved are left off the map.
                    if (mo != null)
                    {
                       _currentMapObjects.TryAdd(incident.Id, mo);
                    }
                }
            }
            catch (Exception ex)
            { 
                // On failure the exception is traced, and whatever objects were added before it
                // are still returned.
                Application.Current.Trace("IncidentMapObjectProvider.QueryAsync failed.", ex);
            }
            finally
            {
                _mapObjectsSemaphoreSlim.Release();
            }
            // ToList hands back a copy, so later event-driven changes to the dictionary do not
            // alter the returned list.
            return _currentMapObjects.Values.ToList();
        }

        public Task<List<MapSearcherResult>> SearchAsync(MapSearcherContext context, CancellationToken? token = null)
        {
            var results = new List<MapSearcherResult>();
            _mapObjectsSemaphoreSlim.Wait();
            try
            {
                // Only McIncident map objects are searched. A match is the search text appearing
                // anywhere in the name or display id, ignoring case; for example, "fire" matches
                // an incident named "Warehouse Fire".
                foreach (var mcIncident in _currentMapObjects.Values.OfType<IMcIncidentMapObject>()
                    .Where(i => i.Incident.Name.IndexOf(context.Text, StringComparison.OrdinalIgnoreCase) >= 0 || i.Incident.DisplayId.IndexOf(context.Text, StringComparison.OrdinalIgnoreCase) != -1))
                {
                    // Distance stays null when the search context has no current location.
                    Distance? distance = context.CurrentLocation == null ? null : GeoTools.GetDistance(context.CurrentLocation, new GeoCoordinate(mcIncident.Latitude, mcIncident.Longitude));
                    // The label is the name followed by the display id in parentheses with no
                    // space, e.g. "Flood(INC-12)".
                    results.Add(new MapObjectMapSearcherResult(_mapService, mcIncident, mcIncident.Incident.Name + "(" + mcIncident.Incident.DisplayId + ")", distance, Icons.McIncident));
                }
            }
            finally
            {
                _mapObjectsSemaphoreSlim.Release();
            }

            return Task.FromResult(results);
        }

        public Task ClearAsync()
        { 
            // Nothing is released here; the dictionary is reset only by the next QueryAsync.
            return Task.CompletedTask;
        }

        /// <summary>
        /// Initiate the cache monitoring.
        /// </summary>
        private void CreateCache()
        {
            // Built only once; later queries reuse the same monitor.
            if (_cacheTask == null)
            {
                _cacheTask = _client.BuildEntityMonitor();
            }
        }

        private void OnProviderIncidentRemoved(object? sender, Guid incidentId)
        {      
            // The removal notice carries a new object built from the id alone, not the stored
            // instance, and it is raised before the entry leaves the dictionary.
            Invalidated?.Invoke(this, new InvalidatedEventArgs(null, new McIncidentMapObject(incidentId).ObjectToList(), null));
            _ = _currentMapObjects.TryRemove(incidentId, out _);
        }

        private async void OnProviderIncidentAdded(object? sender, IncidentItem incident)
        {
            // The map id is fetched on each event, since the handler has no query context to take
            // it from.
            var mapObject = await CreateMapObject(await _mapService.GetMapIdAsync(), incident);
            if (mapObject != null)
            {
                // Listeners are notified before the insert, and TryAdd leaves an existing entry
                // for the same id unchanged.
                Invalidated?.Invoke(this, new InvalidatedEventArgs(mapObject.ObjectToList(), null, null));
                _ = _currentMapObjects.TryAdd(incident.Id, mapObject);
            }
        }

        private async Task<IMapObject?> CreateMapObject(Guid mapId, IncidentItem incident)
        {
            IMapObject? incidentMapObject = null;

            var coordinates = await BuildCoordinates(incident, mapId);

            // If the coordinates are null, we don't add a map object.
            if (coordinates != null)
            {
                incidentMapObject = new McIncidentMapObject(incident, coordinates);
            }
            
            return incidentMapObject;
        }

        private async Task<GeoCoordinate?> BuildCoordinates(IncidentItem incident, Guid mapId)
        {
            IMapObject? entityMapObject = null;

            GeoCoordinate? result = null;

            // Let's first see if there is a reference to an entity on the incident, and try to retrieve that entity's location
            if (incident.LocationEntity != null && !(incident.LocationEntity is AreaEntity))
            {
                // The map entity is needed only for the fallback search through that map's own
                // objects.
                var map = await _cacheTask!.GetEntityAsync<MobileMapEntity?>(mapId);
                
                // Looks first in the map service's cache for an object linked to the location
                // entity, then in the current map's objects; it stays null if neither has one or
                // the map is not found.
                entityMapObject = (await _mapService.QueryCacheAsync(e => e.Link == incident.LocationEntity.Id)).FirstOrDefault()
                                  ?? (map != null ? await map.GetMapObjectsAsync(true) : null)?.FirstOrDefault(m => m.Link == incident.LocationEntity.Id);
            }

            // If the LocationEntity is null or we couldn't find the entity on the map, we instead use the Geo location that is displayed on the incident
            if (incident.GeoCoordinate != null || entityMapObject != null)
            {
                // Each axis prefers the linked entity's position over the incident's coordinate;
                // e.g. an entity object at (45.5, -73.6) wins over an incident coordinate of
                // (45.0, -73.0).
                result = new GeoCoordinate(entityMapObject?.Latitude ?? incident.GeoCoordinate!.Latitude, entityMapObject?.Longitude ?? incident.GeoCoordinate!.Longitude);
            }

            return result;
        }

        private async void OnProviderIncidentLocationUpdated(object? sender, IncidentItem incident)
        {
            // Let's update the existing map object's GeoCoordinates
            var mapId = await _mapService.GetMapIdAsync();
            // A known incident's object is updated in place; an unknown incident is handled like
            // an addition.
            if (_currentMapObjects.TryGetValue(incident.Id, out var mo))
            {
                var coordinates = await BuildCoordinates(incident, mapId);

                // If the coordinates are not null, let's update the existing map object
                if (coordinates != null)
                {
                    ((McIncidentMapObject)mo).UpdateCoordinates(coordinates);
                    // The same instance is reported as updated, since only its coordinates
                    // changed.
                    Invalidated?.Invoke(this, new InvalidatedEventArgs(null, null, mo.ObjectToList()));
                }
                else
                {
                    // It is null, therefore the map object needs to be removed, and a remove event triggered
                    Invalidated?.Invoke(this, new InvalidatedEventArgs(null, mo.ObjectToList(), null));
                    // An incident that no longer resolves to a location is dropped from both the
                    // map and the dictionary.
                    _ = _currentMapObjects.TryRemove(incident.Id, out _);
                }
            }
            else
            {
                // Create a new map object
                var newMapobject = await CreateMapObject(mapId, incident);
                if (newMapobject != null)
                {
                    Invalidated?.Invoke(this, new InvalidatedEventArgs(newMapobject.ObjectToList(), null, null));
                    _ = _currentMapObjects.TryAdd(incident.Id, newMapobject);
                }
            }
        }

        public void Dispose()
        {
            // Detaching the handlers stops the provider from calling into this instance after
            // disposal.
            if (_provider != null)
            {
                _provider.IncidentAdded -= OnProviderIncidentAdded;
                _provider.IncidentRemoved -= OnProviderIncidentRemoved;
                _provider.IncidentLocationUpdated -= OnProviderIncidentLocationUpdated;
            }
        }
    }
}
