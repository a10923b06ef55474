/*
 * Supplies a mobile map's objects and search results by reading the map entity from an entity
 * monitor cache built on the security center client. QueryAsync filters the map's objects by
 * supported, allowed and renderable types, reuses objects already in the map service cache under
 * this provider's id, and builds the rest through CreateMapObjectsAsync. It also asks the cache to
 * watch the map's object list, and on a change InvalidateMapObjects compares the map with the
 * cached objects and raises Invalidated with added, removed and changed objects. The cache field
 * is rebuilt on Connected and disposed and nulled on Disconnected, so both query methods copy it
 * into a local first and return an empty list while it is null.
 */
using Lantedor.Enums;
using Lantedor.Extensions;
using Lantedor.Mobile.Client.Model;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Interface;
using Lantedor.Mobile.Interface.Configuration;
using Lantedor.Mobile.Interfaces.Maps;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Sdk.Rest.Client.Client.Enumerations;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Workspace;
using Lantedor.Workspace.Attributes;
using Lantedor.Workspace.Components.Maps;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using MapObjectProviderBase = Lantedor.Workspace.Components.Maps.MapObjectProviderBase;

namespace Lantedor.Mobile.Maps.Components.MapObjectProviders 
{
    [PrivilegeUsage("{0cfe2198-ce16-48af-8f0b-fc029330e8e0}")]
    public sealed class DefaultMapObjectProvider  : MapObjectProviderBase, IMapObjectProvider
    {
        /// <summary>
        /// Exposed as UniqueId, passed to every map object this provider creates and to
        /// QueryCacheAsync, and compared against ProviderId in Provided.
        /// </summary>
        private static readonly Guid ComponentId = new Guid("{37A5A024-DE26-47BA-8621-E21AD6FF7696}");
        
        public bool IsEnabled  { get; set; } = true;

        /// <summary>
        /// A new read-only list is built on each access, and both query methods read it once per
        /// map object. Entries are matched against GetEntityTypeName() of each map object.
        /// </summary>
        protected override IList<string> SupportedEntityTypes => new ReadOnlyCollection<string>(new List<string>
                                                                                                {
                                                                                                    "Alarms",
                                                                                                    "Cameras",
                                                                                                    "Doors",
                                                                                                    "LprUnits",
                                                                                                    "Macros",
                                                                                                    "Sequences",
                                                                                                    "TileLayouts",
                                                                                                    "TilePlugins",
                                                                                                    "Shapes"
                                                                                                });

        public int    Priority { get; } = 1000;
        /// <summary>
        /// Scopes the map service cache queries to objects created by this provider.
        /// </summary>
        public Guid   UniqueId { get; } = ComponentId;

        private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;
        private readonly IMapService _mapService;
        /// <summary>
        /// Not readonly because the connection handlers replace it; it is null between a disconnect
        /// and the next connect.
        /// </summary>
        private IEntityCacheTask _cacheTask;
        public override bool RequiresGeoReference => false;

        /// <summary>
        /// Subscribes to the client's connection events and builds the cache right away, so queries
        /// work before any Connected event is raised. Dispose removes these subscriptions.
        /// </summary>
        internal DefaultMapObjectProvider(IWorkspaceSecurityCenterClient scClient,
                                          IMapService mapService,
                                          IAllowedEntityTypeService allowedEntityTypeService) : base(allowedEntityTypeService)
        {
            _workspaceSecurityCenterClient = scClient;
            _mapService = mapService;

            _workspaceSecurityCenterClient.Connected += OnWorkspaceSecurityCenterClientConnected;
            _workspaceSecurityCenterClient.Disconnected += OnWorkspaceSecurityCenterClientDisconnected;
            
            // CreateCache does nothing if a cache already exists, so a later Connected event does
            // not build a second monitor.
            CreateCache();
        }

        /// <inheritdoc />
        public async Task<List<MapSearcherResult>> SearchAsync(MapSearcherContext context, CancellationToken? token = null)
        {
            // The result stays empty, never null, when the cache is missing, the map is not found
            // or it has no objects.
            var searcherResults = new List<MapSearcherResult>();

            // Get the map
            var cacheTask = _cacheTask;
            // The field was copied into a local, so a disconnect that nulls _cacheTask during the
            // awaits below does not change which cache this call uses.
            if (cacheTask == null)
                return searcherResults;
            // Null when the map id is not known to the cache, which ends the search with no
            // results.
            var map = await cacheTask.GetEntityAsync<MobileMapEntity>(context.MapId);
            if (map != null)
            {
                // Get the objects of the map
                var mapObjects = await map.GetMapObjectsAsync(true);
                if (mapObjects != null)
                {
                    // The filters run in order: supported type name, allowed type name, type the
                    // map service can show, shape or text with a link, then the intrusion-area
                    // check. Unlike QueryAsync, shapes and text are not let through by an allowed
                    // "Shapes" entry here; their own type name must be allowed.
                    foreach (IMobileMapObject mapObject in mapObjects)
                    {
                        string mapObjectTypeName = mapObject.GetEntityTypeName();
                        if (!SupportedEntityTypes.Contains(mapObjectTypeName))
                            continue;

                        if (!AllowedEntityTypes.Contains(mapObjectTypeName))
                            continue;

                        if (!_mapService.IsMapObjectTypeSupported(mapObject.Type))
                            continue;

                        // Unlinked shapes and text have no entity to point at, so only linked ones
                        // are searchable.
                        if ((mapObject.IsShape() || mapObject.IsText()) && mapObject.Link == null)
                            continue;

                        // This check is last because it may fetch the linked entity from the
                        // server for every shape.
                        if (mapObject.IsShape() && await ShapeEntityShouldBeIgnoredByTheDefaultMapObjectProvider(mapObject))
                            continue;

                        // Only the name is lowercased; string.Contains below is ordinal and
                        // case-sensitive, so context.Text must already be lowercase to match. For
                        // example, the name "Door 1" becomes "door 1", which matches "door" but
                        // not "Door". context.Text must not be null, since Contains throws on a
                        // null argument.
                        string entityName = mapObject.Name?.ToLowerInvariant();
                        if (!string.IsNullOrEmpty(entityName)) 
                        {
                            if (entityName.Contains(context.Text))
                            {
                                // Distance is null when no current location is known, and
                                // otherwise runs from that location to the object's latitude and
                                // longitude.
                                Distance? distance = context.CurrentLocation == null ? null : GeoTools.GetDistance(context.CurrentLocation, new GeoCoordinate(mapObject.Latitude, mapObject.Longitude));
                                // The result carries the lowercased name, not the original.
                                searcherResults.Add(new MapObjectMapSearcherResult(_mapService, mapObject, entityName, distance));
                            }
                        }
                    }
                }
            }

            return searcherResults;
        }

        public async Task<IList<IMapObject>> QueryAsync(MapObjectProviderContext context, CancellationToken? token = null)
        {
            var mapObjectsCreated = new List<IMapObject>();

            var cacheTask = _cacheTask;
            if (cacheTask == null)
                return mapObjectsCreated;
            // When the map is found, the lines below make the cache watch the list from
            // GetMapObjectsAsync(true) and call InvalidateMapObjects for this map id on a change,
            // so later edits reach consumers through the Invalidated event.
            var map = await cacheTask.GetEntityAsync<MobileMapEntity>(context.MapId);

            // Detect change
            if (map != null)
                await cacheTask.DetectRelationChangeAsync(() => map.GetMapObjectsAsync(true), null,
                                                       async (firstEntity, secondEntity) => await InvalidateMapObjects(context.MapId));

            if (map != null)
            {
                var mapObjects = await map.GetMapObjectsAsync(true);
                if (mapObjects != null)
                {
                    // A set gives constant-time lookups inside the cache enumeration filter below.
                    var mapObjectIds = new HashSet<Guid>(mapObjects.Select(x => x.GuidValue));
                    //In order to optimize the cache results retrieval, this callback is executed during cache enumeration to retain only map objects currently in the map object list.
                    var existingMapObjects = (await _mapService.QueryCacheAsync(item => mapObjectIds.Contains(item.GuidValue), UniqueId, null, int.MaxValue, false, token)).ToList();
                    // Objects this provider already built that are still on the map; they are
                    // returned as they are, not rebuilt.
                    var existingMapObjectIds = new HashSet<Guid>(existingMapObjects.Select(item => item.GuidValue));
                    var mapObjectsToCreate = new List<IMapObject>();

                    // A map object is built only if its type name is supported, it is not an
                    // intrusion-area shape, the map service can show its type, it is not cached
                    // yet, and its type is allowed, with an allowed "Shapes" entry also admitting
                    // shapes and text.
                    foreach (IMobileMapObject mapObject in mapObjects)
                    {
                        string entityTypeName = mapObject.GetEntityTypeName();

                        // Match the types to be supported: either EntityType.SupportedMapObjectTypes
                        // or Shapes, Text
                        if (!SupportedEntityTypes.Contains(entityTypeName))
                            continue;

                        bool isShape = mapObject.IsShape();
                        bool isText = mapObject.IsText();

                        // Skip the shapes if they are linked to intrusion areas
                        if (isShape && await ShapeEntityShouldBeIgnoredByTheDefaultMapObjectProvider(mapObject))
                            continue;
                        
                        // Verify if the type if supported
                        if (!_mapService.IsMapObjectTypeSupported(mapObject.Type))
                            continue;

                        // Make sure the map object was not already added
                        if (existingMapObjectIds.Contains(mapObject.GuidValue))
                            continue;

                        // Match the entity types allowed either:
                        // Micro-service entity types names, or
                        // Shapes & Text
                        if (!AllowedEntityTypes.Contains(entityTypeName) &&
                            !(AllowedEntityTypes.Contains("Shapes") && (isShape || isText)))
                            continue;

                        // Kept for creation, since it passed every filter and has no cached
                        // instance.
                        mapObjectsToCreate.Add(mapObject);
                    }

                    // Cancellation is checked only here, between filtering and creating, and then
                    // nothing is returned, not even the cached objects found so far.
                    if (token?.IsCancellationRequested == true)
                        return mapObjectsCreated;

                    // Only the allowed-type test is applied to cached objects, with the same rule
                    // that an allowed "Shapes" entry admits shapes and text.
                    foreach (IMapObject existingMapObject in existingMapObjects)
                    {
                        if (AllowedEntityTypes.Contains(existingMapObject.GetEntityTypeName()) ||
                            (AllowedEntityTypes.Contains("Shapes") && (existingMapObject.IsShape() || existingMapObject.IsText())))
                        {
                            mapObjectsCreated.Add(existingMapObject);
                        }
                    }

                    // The result is the allowed cached objects followed by the newly built ones.
                    // CreateMapObjectsAsync may return fewer objects than it is given.
                    if (mapObjectsToCreate.Count > 0)
                    {
                        var createdMapObjects = await CreateMapObjectsAsync(map, mapObjectsToCreate);

                        mapObjectsCreated.AddRange(createdMapObjects);
                    }
                }
            }

            return mapObjectsCreated;
        }

        /// <summary>
        /// No state is held per query, so there is nothing to clear and the task is already
        /// complete.
        /// </summary>
        public Task ClearAsync()
        {
            return Task.CompletedTask;
        }

        private void CreateCache()
        {
            if (_cacheTask == null)
            {
                // The two numeric arguments are passed to the client's monitor builder as they
                // stand.
                _cacheTask = _workspaceSecurityCenterClient.BuildEntityMonitor(1000, 100000);
            }
        }

        /// <summary>
        /// True only when the shape has a non-empty link, the intrusion detection feature is on,
        /// and the linked entity's type is "IntrusionAreas". A missing link, an empty Guid, a null
        /// feature manager or an entity that cannot be found all give false, so the shape is kept.
        /// </summary>
        private async Task<bool> ShapeEntityShouldBeIgnoredByTheDefaultMapObjectProvider(IMapObject mapObject)
        {
            if (mapObject.Link is null || mapObject.Link == Guid.Empty)
                return false;

            // A null FeatureManager counts as the feature being off, which skips the entity
            // lookup.
            bool intrusionEnabled = _workspaceSecurityCenterClient.FeatureManager?.IsEnabled(KnownFeatures.IntrusionDetectionId) ?? false;

            if (!intrusionEnabled)
                return false;
            
            var entity = await _workspaceSecurityCenterClient.GetEntityAsync<IEntity>(mapObject.Link.Value);
            if (entity is null)
                return false;
            
            var entityType = entity.EntityType;

            return entityType == "IntrusionAreas";
        }

        /// <summary>
        /// Builds three lists for the Invalidated event: objects on the map but not in the cache
        /// (toAdd), cached objects no longer on the map (toRemove), and cached objects whose
        /// position changed (toInvalidate). Cached objects are updated in place so consumers keep
        /// their references.
        /// </summary>
        private async Task InvalidateMapObjects(Guid mapId)
        {
            var toAdd = new List<IMapObject>();
            var toRemove = new List<IMapObject>();
            var toInvalidate = new List<IMapObject>();
            // This reads the field, not a local copy, so it relies on a cache being present when
            // the change callback runs.
            var map = await _cacheTask.GetEntityAsync<MobileMapEntity>(mapId);
            if (map != null)
            {
                var mapObjects = await map.GetMapObjectsAsync(true);
                if (mapObjects != null)
                {
                    // The list's Contains is a linear search, run once per cached object below.
                    var mapObjectIds = new List<Guid>(mapObjects.Select(x => x.GuidValue));
                    // Every cached object for this provider is loaded into a dictionary by
                    // GuidValue; ToDictionary throws if two of them share a GuidValue.
                    var existingMapObjects = (await _mapService.QueryCacheAsync(x => true, UniqueId)).ToDictionary(item => item.GuidValue);

                    foreach (var mapObjectKeyPair in existingMapObjects)
                    {
                        // Cached objects whose id no longer appears on the map are reported as
                        // removed.
                        if (!mapObjectIds.Contains(mapObjectKeyPair.Key))
                        {
                            toRemove.Add(mapObjectKeyPair.Value);
                        }
                    }
                    var toQuery = new List<IPolygonMapObject>();

                    foreach (var obj in mapObjects)
                    {
                        // No type filters are applied here, unlike QueryAsync;
                        // CreateMapObjectsAsync still drops objects that are not a shape, area or
                        // text and have no non-empty link.
                        if (!existingMapObjects.TryGetValue(obj.GuidValue, out var mapObjectToModify))
                        {
                            toAdd.Add(obj);

                        }
                        else
                        {
                            // Positions are compared exactly with Equals, so any difference,
                            // however small, counts as a move.
                            if (!mapObjectToModify.Latitude.Equals(obj.Latitude) ||
                                !mapObjectToModify.Longitude.Equals(obj.Longitude))
                            {
                                mapObjectToModify.Latitude = obj.Latitude;
                                mapObjectToModify.Longitude = obj.Longitude;
                                // Polygon objects also need their point lists rebuilt, which takes
                                // the extra query below; other objects only need the new latitude
                                // and longitude.
                                if (mapObjectToModify is IPolygonMapObject poly)
                                {
                                    toQuery.Add(poly);
                                }
                                else
                                {
                                    toInvalidate.Add(mapObjectToModify);
                                }
                            }
                        }
                    }

                    if (toQuery.Count > 0)
                    {
                        var idsToQuery = toQuery.Select(x => x.GuidValue).ToList();
                        // Fetched again by id with the same false flag that CreateMapObjectsAsync
                        // uses to get shape geometry.
                        var polyObjects = await map.GetMapObjectsAsync(false, idsToQuery);
                        var polyObjectsDictionnary = new Dictionary<Guid, IMapObject>();
                        foreach (IMobileMapObject mapObject in polyObjects)
                        {
                            // Dictionary.Add throws if the fetch returns the same id twice.
                            polyObjectsDictionnary.Add(mapObject.GuidValue, mapObject);
                        }

                        foreach (var obj in toQuery)
                        {
                            if (polyObjectsDictionnary.TryGetValue(obj.GuidValue,
                                out var polyObject))
                            {
                                // A temporary model is built only to compute fresh points. Types
                                // other than Polygon, Rectangle and Area leave it null, so such
                                // objects keep their old points and are not reported, although
                                // their latitude and longitude were already updated.
                                IPolygonMapObject model = null;
                                if (polyObject.Type == EntityTypeId.Polygon)
                                {
                                    model = new PolygonMapObject(UniqueId, polyObject, polyObject.Link);
                                }
                                else if (polyObject.Type == EntityTypeId.Rectangle)
                                {
                                    model = new RectangleMapObject(UniqueId, polyObject, polyObject.Link);
                                }
                                else if (polyObject.Type == EntityTypeId.Area)
                                {
                                    model = new AreaPolygonMapObject(UniqueId, polyObject, polyObject.Link);
                                }
                                if (model is null)
                                {
                                    continue;
                                }

                                // Points are copied into the existing object rather than replacing
                                // it, so holders of the cached instance see the new geometry.
                                obj.Points.Clear();
                                foreach (GeoCoordinate point in model.Points)
                                {
                                    obj.Points.Add(point);
                                }

                                toInvalidate.Add(obj);
                            }
                        }
                    }
                }
            }

            // The event is raised only when at least one list has entries.
            if (toAdd.Count > 0 ||
                toRemove.Count > 0 ||
                toInvalidate.Count > 0)
            {
                // Objects in toAdd that cannot be built are left out of the added list.
                IList<IMapObject> added = toAdd.Count > 0 ? await CreateMapObjectsAsync(map, toAdd) : new List<IMapObject>();


                Invalidated?.Invoke(this, new InvalidatedEventArgs(added, toRemove, toInvalidate));
            }
        }
        
        public event EventHandler<InvalidatedEventArgs> Invalidated;

        /// <summary>
        /// Runs on the thread pool. Linked non-shape objects become EntityMapObject instances
        /// directly; shapes, areas and text are collected by id and fetched in one query for their
        /// geometry.
        /// </summary>
        private Task<IList<IMapObject>> CreateMapObjectsAsync(MobileMapEntity map, IList<IMapObject> mapObjects)
        {
            return Task.Run(async () =>
                            {
                                var result = new List<IMapObject>();
                                var toQuery = new List<Guid>();
                                foreach (IMapObject mapObject in mapObjects)
                                {
                                    // Objects of these kinds are fetched below; any other object
                                    // is dropped unless its link is set and not Guid.Empty.
                                    if (mapObject.IsShape() ||
                                        mapObject.Type == EntityTypeId.Area ||
                                        mapObject.IsText())
                                    {
                                        toQuery.Add(mapObject.GuidValue);
                                    }
                                    else if (mapObject.Link != null &&
                                             mapObject.Link.Value != Guid.Empty)
                                    {
                                        result.Add(new EntityMapObject(UniqueId, mapObject, mapObject.Link.Value));
                                    }
                                }

                                if (toQuery.Count > 0)
                                {
                                    // Shapes, areas and text are built only when this check on the
                                    // MapSupportShapes advanced setting returns false; otherwise
                                    // they are left out of the result.
                                    bool supportShapes = !_workspaceSecurityCenterClient
                                        .AdvancedSettings.ContainsKeyWithValue<bool>("MapSupportShapes", false);
                                    if (supportShapes)
                                    {
                                        ReadOnlyCollection<IMobileMapObject> polyObjects = null;
                                        // A failed fetch is traced and only the queried objects
                                        // are lost; the entity objects already in result are still
                                        // returned.
                                        try
                                        {
                                            polyObjects = await map.GetMapObjectsAsync(false, toQuery);
                                        }
                                        catch (Exception e)
                                        {
                                            Xamarin.Forms.Application.Current.Trace("Error while creating polygon type map objects", e, null, nameof(CreateMapObjectsAsync));
                                        }
                                        if (polyObjects != null)
                                        {
                                            // Area, polygon, rectangle, ellipse and text each map
                                            // to their own class; any other type returned is
                                            // skipped.
                                            foreach (IMobileMapObject obj in polyObjects)
                                            {
                                                if (obj.Type == EntityTypeId.Area)
                                                {
                                                    result.Add(new AreaPolygonMapObject(UniqueId, obj, obj.Link));
                                                }
                                                else if (obj.Type == EntityTypeId.Polygon)
                                                {
                                                    result.Add(new PolygonMapObject(UniqueId, obj, obj.Link));
                                                }
                                                else if (obj.Type == EntityTypeId.Rectangle)
                                                {
                                                    result.Add(new RectangleMapObject(UniqueId, obj, obj.Link));
                                                }
                                                else if (obj.Type == EntityTypeId.Ellipse)
                                                {
                                                    result.Add(new EllipseMapObject(UniqueId, obj, obj.Link));
                                                }
                                                else if (obj.Type == EntityTypeId.Text)
                                                {
                                                    result.Add(new TextMapObject(UniqueId, obj, obj.Link));
                                                }
                                            }
                                        }
                                    }


                                }

                                // The cast makes the lambda's return type match
                                // Task<IList<IMapObject>>.
                                return (IList<IMapObject>)result;
                            });
        }

        private void OnWorkspaceSecurityCenterClientConnected(object sender, ConnectedEventArgs connectedEventArgs)
        {
            // Builds a new monitor after a reconnect, since the disconnect handler nulled the old
            // one.
            CreateCache();
        }

        private void OnWorkspaceSecurityCenterClientDisconnected(object sender, DisconnectedEventArgs disconnectedEventArgs)
        {
            // Any query that runs between disconnect and reconnect returns no objects.
            _cacheTask?.Dispose();
            // Nulling the field lets CreateCache build a new monitor on the next Connected event.
            _cacheTask = null;
        }


        /// <summary>
        /// Removes the event subscriptions so the client no longer calls into this provider, then
        /// disposes the cache.
        /// </summary>
        public void Dispose()
        {
            if (_workspaceSecurityCenterClient != null)
            {
                _workspaceSecurityCenterClient.Connected -= OnWorkspaceSecurityCenterClientConnected;
                _workspaceSecurityCenterClient.Disconnected -= OnWorkspaceSecurityCenterClientDisconnected;
            }

            _cacheTask?.Dispose();
        }

        /// <summary>
        /// Check whether a map object is provided by this provider 
        /// </summary>
        /// <param name="mapObject">the map object</param>
        public static bool Provided(IEntityMapObject mapObject)
        {
            // ComponentId is the same Guid exposed as UniqueId, which is passed to each map object
            // this provider creates.
            return mapObject.ProviderId == ComponentId;
        }
    }
}
