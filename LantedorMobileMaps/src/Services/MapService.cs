/*
 * Connects the map control with the server client and the workspace's map plug-ins. It works out
 * which map to show: the current context's map, the user's default, or the system default. It also
 * finds sibling floor maps and searches both the objects the control has loaded and those returned
 * by workspace providers, fetching their entities in one batch. It keeps the selection, the search
 * pin and the cache of map engines, and maps entity types to pin icons. The control arrives only
 * through SetMapControl, and many members return empty, false or null until it is set. The
 * logged-off event resets the context, the added type support and the engine cache, and Dispose
 * removes that subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Enums;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Events;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces;
using Lantedor.Mobile.Interfaces.Maps;
using static Lantedor.Mobile.Interfaces.Pages;
using Lantedor.Mobile.Interfaces.Services;
using static Lantedor.Mobile.Maps.Pages.Pages;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Client.Enumerations;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Client.Operations;
using Lantedor.Sdk.Rest.Client.Client.Queries;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Workspace;
using Lantedor.Workspace.Components.Maps;
using Xamarin.Forms;

namespace Lantedor.Mobile.Maps.Services
{
    /// <summary>
    /// This service is in charge of managing the map object queries
    /// </summary>
    public sealed class MapService : IMapService, IDisposable, IMapControlOwner
    {
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Assigned only by SetMapControl and null before that; every member that reads it checks
        /// for null first and then skips its work or returns an empty result.
        /// </summary>
        private IMapControl _mapControl;
        private readonly IWorkspace _workspace;
        private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;
        private readonly INavigationService _navigationService;
        private readonly IScFontIconService _scFontIconService;
        private readonly IMapEngineService _mapEngineService;
        /// <summary>
        /// Types added at run time by AddMapObjectTypeSupport, on top of what CurrentContext
        /// supports; being a set, adding the same type twice has no effect, and the logged-off
        /// handler empties it.
        /// </summary>
        private readonly ISet<Guid> _dynamicSupportedMapObjectTypes = new HashSet<Guid>();
        /// <summary>
        /// Written by SetSearchPin only when a control is set, read back by GetLastSearchPin and
        /// reset to null by ClearSearchPin.
        /// </summary>
        private SearchPinInfo _lastSearchPinInfo;
        /// <summary>
        /// Filled lazily by GetAvailableMapEngines and emptied on logoff, which makes the next
        /// engine lookup ask the engine service again.
        /// </summary>
        private ICollection<IMapEngineImplementation> _allMapEngines;

        /// <summary>
        /// Read from the workspace components on every access rather than stored, so provider
        /// queries always see the providers currently registered.
        /// </summary>
        private IReadOnlyCollection<IMapObjectProvider> _mapObjectProviders => _workspace.Components.Get<IMapObjectProvider>();

        /// <summary>
        /// Passed as the first argument when building the prefetcher, and also reused in
        /// QueryCacheAsync as the step, in processed items, between cancellation checks.
        /// </summary>
        private const int PrefetchTimerInterval = 500;
        /// <summary>
        /// Built once in the constructor and used only by PrefetchEntityAsync.
        /// </summary>
        private EntityPrefetcherTask _prefetcher;
        /// <summary>
        /// Kept so that Dispose unsubscribes from the same event instance the constructor
        /// subscribed to.
        /// </summary>
        private readonly UserLoggedOffEvent _userLoggedOffEvent;

        public IMapContext CurrentContext { get; set; }

        public IMapObject SelectedLocatableObject { get; private set; }

        public IBounds LastSearchResultTappedBounds { get; set; }

        /// <summary>
        /// True only when the advanced settings hold the key AdvancedMapFeatures with the value
        /// true; the setting is read on every access.
        /// </summary>
        public bool IsMapSelectionEnabled => _workspaceSecurityCenterClient.AdvancedSettings.ContainsKeyWithValue("AdvancedMapFeatures", true);

        /// <summary>
        /// Raised by SelectAsync(object) with the requested Guid when no loaded map object matches
        /// it.
        /// </summary>
        public event EventHandler<Guid> SelectionTargetRequested;

        public event EventHandler<IMapObject> SelectedLocatableObjectChanged;

        /// <summary>
        /// Raised by ExposeItems with the caller's list passed on as it is.
        /// </summary>
        public event EventHandler<List<IMapObject>> ExposeItemsRequested;

        /// <summary>
        /// Builds the prefetcher and subscribes to the logged-off event, so the instance stays
        /// subscribed until Dispose is called.
        /// </summary>
        public MapService(IWorkspace workspace, IWorkspaceSecurityCenterClient scClient, INavigationService navigationService, IScFontIconService scFontIconService, IEventAggregator eventAggregator, IMapEngineService mapEngineService)
        {
            _workspace = workspace;
            _workspaceSecurityCenterClient = scClient;
            _navigationService = navigationService;
            _prefetcher = _workspaceSecurityCenterClient.BuildPrefetcher(PrefetchTimerInterval, 3000);
            _scFontIconService = scFontIconService;
            _eventAggregator = eventAggregator;
            _mapEngineService = mapEngineService;

            _userLoggedOffEvent = _eventAggregator.GetEvent<UserLoggedOffEvent>();
            _userLoggedOffEvent.Subscribe(OnUserLoggedOffEvent);
        }

        public void Dispose()
        {
            _userLoggedOffEvent.Unsubscribe(OnUserLoggedOffEvent);
        }

        /// <summary>
        /// Walks from the map to its associated area, then to that area's parent areas. It takes
        /// the members of the first parent and turns each area member's Link into a map entity. For
        /// example, if map M belongs to area A, and A's first parent P has members A and B linked
        /// to M and M2, the result is [M, M2]. It returns null when the id is empty or when any
        /// step finds nothing.
        /// </summary>
        public async Task<IEnumerable<IMapEntity>> GetFloorsForMap(Guid mapId)
        {
            // Created before the checks, but every early exit returns null rather than this list;
            // an empty list comes back only when members exist and none of them links to a map.
            var floorEntities = new List<IMapEntity>();

            if(mapId == Guid.Empty)
                return null;

            //Get the area's entity for the map
            var mapEntity = await _workspaceSecurityCenterClient.GetEntityAsync<IMapEntity>(mapId, Constants.FieldAlias.ASSOCIATED_AREA);
            if (mapEntity == null)
            {
                Console.WriteLine($"Unable to get floors for unknown map entity {mapId}");
                return null;
            }

            // Using that area to get all the areas that are its parent, that way we can see all the other maps for that Area Node in its hierarchy
            var associatedAreaEntity = await _workspaceSecurityCenterClient.GetEntityAsync<IAreaEntity>(mapEntity.AssociatedArea, Constants.FieldAlias.LINK);
            if (associatedAreaEntity == null)
            {
                Console.WriteLine($"No associated area found for map {mapEntity.Name}");
                return null;
            }

            // Only the Link field is requested for the parents; the next step reads just the first
            // parent returned, so any other parents are ignored.
            var hierarchicalParentEntities = await associatedAreaEntity.GetAreasAsync(new QueryFilter(Constants.FieldAlias.LINK));

            if (hierarchicalParentEntities == null || !hierarchicalParentEntities.Any())
            {
                Console.WriteLine($"Unable to find hierarchical parents for area {associatedAreaEntity.Name}");
                return null;
            }


            //Get the children of an Area of an Area Node that is also on the map, that way we can transistion to those floors if they are maps
            var hierarchicalChildrenOfFirstParent = await hierarchicalParentEntities.First().GetSafeMembersAsync(new QueryFilter(Constants.FieldAlias.LINK));
            if (hierarchicalChildrenOfFirstParent == null || !hierarchicalChildrenOfFirstParent.Any())
            {
                Console.WriteLine($"Unable to find hierarchical children of area {hierarchicalParentEntities.First().Name}");
                return null;
            }

            // Members are resolved one at a time, each lookup awaited before the next, so the
            // output keeps the member order; members that are not areas, or have an empty Link, or
            // whose link resolves to no map are skipped.
            foreach (var childrenEntity in hierarchicalChildrenOfFirstParent)
            {
                if (childrenEntity is IAreaEntity childrenAreaEntity)
                {
                    if (childrenAreaEntity.Link != Guid.Empty)
                    {
                        var childrenMapEntity = await _workspaceSecurityCenterClient.GetEntityAsync<IMapEntity>(childrenAreaEntity.Link);

                        if (childrenMapEntity != null)
                        {
                            floorEntities.Add(childrenMapEntity);
                        }
                    }
                }
            }

            return floorEntities;
        }

        /// <summary>
        /// An empty id means the map is chosen by the fallback chain in GetLastOrDefaultMapAsync.
        /// When no map or no default view is found, the result falls back to CurrentContext's view
        /// area, or to null when there is no context.
        /// </summary>
        public async Task<IBounds> GetMapDefaultViewAsync(Guid mapId)
        {
            var mapEntity = mapId == Guid.Empty ? await GetLastOrDefaultMapAsync() : await _workspaceSecurityCenterClient.GetEntityAsync<IMapEntity>(mapId, Constants.FieldAlias.GEO_LOCALIZED, Constants.FieldAlias.PROVIDER_ID);
            if (mapEntity != null)
            {
                IDefaultView defaultView = await mapEntity.GetDefaultViewAsync();

                if (defaultView != null)
                {
                    // The GeoLocalized field, requested by alias in the lookup above, is passed to
                    // the conversion together with the stored view.
                    return defaultView.ToBounds(mapEntity.GeoLocalized);
                }
            }

            return CurrentContext?.ViewArea;
        }

        /// <summary>
        /// Concatenates the entity types reported by every registered provider in component order;
        /// a type reported by two providers appears twice, and with no providers the list is empty.
        /// </summary>
        public IEnumerable<string> GetSupportedMapObjectFromProviders()
        {
            List<string> supportedMapObjectFromProviders = new List<string>();
            if (_mapObjectProviders != null)
            {
                foreach (var mapObjectProvider in _mapObjectProviders)
                {
                    supportedMapObjectFromProviders.AddRange(mapObjectProvider.GetSupportedEntityTypes());
                }
            }
            return supportedMapObjectFromProviders;
        }

        public async Task<Guid> GetAreaIdForCurrentMapAsync()
        {
            // The id comes from the control when one is set, otherwise from the system default map
            // (see GetMapIdAsync); a map that cannot be loaded gives Guid.Empty.
            Guid mapId = await GetMapIdAsync();
            IMapEntity mapEntity = await _workspaceSecurityCenterClient.GetEntityAsync<IMapEntity>(mapId, Constants.FieldAlias.ASSOCIATED_AREA);
            return mapEntity?.AssociatedArea ?? Guid.Empty;
        }

        /// <summary>
        /// Returns the id of the last element of the list GetRecursiveParentAreaAsync gives for the
        /// current map's area, or Guid.Empty when the area or its parents cannot be found.
        /// </summary>
        public async Task<Guid> GetCurrentMapParentAreaIdAsync()
        {
            Guid parentArea = Guid.Empty;
            Guid associatedAreaId = await GetAreaIdForCurrentMapAsync();
            var associatedAreaEntity = await _workspaceSecurityCenterClient.GetEntityAsync<IAreaEntity>(associatedAreaId);
            if (associatedAreaEntity != null)
            {
                var allParentAreas = await associatedAreaEntity.GetRecursiveParentAreaAsync();
                if (allParentAreas?.Any() == true)
                {
                    parentArea = allParentAreas.Last().Id;
                }
            }
            return parentArea;
        }

        /// <summary>
        /// Tries three sources in order, and each later stage runs only while the result is still
        /// null: the current context's map, then the user's default map, then the system default
        /// map. For example, with no context and a user default that resolves to an area, the
        /// area's Link is loaded as the map and the system stage is skipped. The result is null
        /// when all three fail.
        /// </summary>
        public async Task<IMapEntity> GetLastOrDefaultMapAsync()
        {
            IMapEntity result = null;

            // A context whose MapId is empty is treated like no context, and the lookup moves
            // straight to the user's default.
            if (CurrentContext != null && CurrentContext.MapId != Guid.Empty)
                result = await _workspaceSecurityCenterClient.GetEntityAsync<IMapEntity>(CurrentContext.MapId, Constants.FieldAlias.GEO_LOCALIZED, Constants.FieldAlias.PROVIDER_ID);

            if (result != null)
                return result;

            // try default map from user

            var user = await _workspaceSecurityCenterClient.GetEntityAsync<IUserEntity>(_workspaceSecurityCenterClient.IdentityClaims.UserId, Constants.FieldAlias.DEFAULT_MAP_ID);
            if (user != null)
            {
                var defaultMapId = user.DefaultMapId;
                if (defaultMapId != Guid.Empty)
                {
                    // A default map is defined, but we don't know if that's a simple map or an area
                    // (see "Site plan" in the map management help topic)
                    IAreaEntity area = (await _workspaceSecurityCenterClient.GetEntityAsync<IAreaEntity>(defaultMapId, Constants.FieldAlias.LINK));
                    if (area != null)
                    {
                        result = (await _workspaceSecurityCenterClient.GetEntityAsync<IMapEntity>(area.Link, Constants.FieldAlias.GEO_LOCALIZED, Constants.FieldAlias.PROVIDER_ID));
                    }
                    else
                    {
                        result = (await _workspaceSecurityCenterClient.GetEntityAsync<IMapEntity>(defaultMapId, Constants.FieldAlias.GEO_LOCALIZED, Constants.FieldAlias.PROVIDER_ID));
                    }
                }
            }
            else
            {
                // A user who cannot be loaded is only logged, and the lookup still falls through
                // to the system default below.
                Application.Current.Trace(Constants.LOG_ERROR, nameof(GetLastOrDefaultMapAsync), "Unable to retrieve currently logged user", this, nameof(GetLastOrDefaultMapAsync));
            }

            if (result == null)
            {
                // Reached both when the user had no default map and when the user's default failed
                // to resolve to a map.
                var system = await _workspaceSecurityCenterClient.GetEntityAsync<ISystemConfigurationEntity>(Guids.SystemConfiguration);
                if (system != null)
                {
                    var systemMapId = await system.GetDefaultSystemMapAsync();
                    if (systemMapId != Guid.Empty)
                    {
                        result = (await _workspaceSecurityCenterClient.GetEntityAsync<IMapEntity>(systemMapId, Constants.FieldAlias.GEO_LOCALIZED, Constants.FieldAlias.PROVIDER_ID));
                    }
                }
                else
                {
                    Application.Current.Trace(Constants.LOG_ERROR, nameof(GetLastOrDefaultMapAsync), "Unable to retrieve system configuration entity", this, nameof(GetLastOrDefaultMapAsync));
                }
            }

            return result;
        }

        public void AddDirections(Directions directions)
        {
            // Does nothing while no control is set.
            _mapControl?.AddDirections(directions);
        }

        /// <summary>
        /// Searches only the objects already loaded in the control, without a server query. It
        /// filters by provider, sorts by distance when a location is given and can fetch entities
        /// in one batch. The returned sequence is lazy: the predicate runs and maxResults applies
        /// only when the caller enumerates it. Without a control the result is an empty list.
        /// </summary>
        public Task<IEnumerable<IMapObject>> QueryCacheAsync(Func<IMapObject, bool> predicate, Guid? providerId,
            GeoCoordinate location = null, int maxResults = int.MaxValue, bool prefetchEntites = false, CancellationToken? token = null)
        {
            // With a null providerId every loaded object is a candidate; otherwise only provided
            // objects whose ProviderId equals it. The Where is deferred and is first enumerated
            // inside Task.Run.
            var source = providerId == null
                ? _mapControl?.MapObjects
                : _mapControl?.MapObjects.Where(item => item is IProvidedMapObject provided && provided.ProviderId == providerId);

            // Without a control an already completed task with an empty list is returned, and no
            // background work is started.
            return source != null
                ? Task.Run(async () =>
                {
                    IEnumerable<IMapObject> enumerable = source;

                    if (location != null)
                    {
                        var currentLat = location.Latitude;
                        var currentLon = location.Longitude;
                        // The coordinates are copied into locals before the sort; OrderBy is
                        // deferred and computes each object's distance when the array below is
                        // built.
                        enumerable = enumerable.OrderBy(x => GeoTools.GetDistance(currentLat, currentLon, x.Latitude, x.Longitude));
                    }

                    // Materialised once so the filtering and sorting run a single time, and the
                    // prefetch loop and the returned iterator share the same snapshot even if the
                    // control's list changes later.
                    var mapObjects = enumerable as IMapObject[] ?? enumerable.ToArray();
                    if (prefetchEntites)
                    {
                        // Maps each entity id to every map object that needs it, so each entity is
                        // requested once. For example, if objects X and Y both refer to entity E,
                        // the entry is E:[X, Y], E is fetched once and both objects receive it.
                        Dictionary<Guid, List<IEntityMapObject>> prefetchEntities = new Dictionary<Guid, List<IEntityMapObject>>();
                        foreach (var mapObject in mapObjects)
                        {
                            if (mapObject is IEntityMapObject entityMapObject)
                            {
                                // Objects already prefetched are left out, so repeated queries do
                                // not fetch the same entities again.
                                if (!entityMapObject.IsPrefetched)
                                {
                                    List<Guid> entitiesId;
                                    // An object that refers to several entities adds itself under
                                    // each of its ids; any other entity map object contributes
                                    // only its EntityId.
                                    if (mapObject is IEntitiesMapObject entitiesMapObject)
                                    {
                                        entitiesId = new List<Guid>(entitiesMapObject.EntitiesIds);
                                    }
                                    else
                                    {
                                        entitiesId = new List<Guid> { entityMapObject.EntityId };
                                    }

                                    foreach (Guid entityId in entitiesId)
                                    {
                                        if (!prefetchEntities.TryGetValue(entityId, out List<IEntityMapObject> lst))
                                        {
                                            lst = new List<IEntityMapObject> { entityMapObject };
                                            prefetchEntities.Add(entityId, lst);
                                        }
                                        else
                                        {
                                            lst.Add(entityMapObject);
                                        }
                                    }
                                }
                            }
                        }

                        if (prefetchEntities.Count > 0)
                        {
                            List<Entity> prefetchResult;
                            try
                            {
                                // A single batched request for all collected ids, with the
                                // caller's token passed through.
                                prefetchResult = await _workspaceSecurityCenterClient.GetEntitiesAsync<Entity>(prefetchEntities.Keys, null, token);
                            }
                            catch (Exception e)
                            {
                                Application.Current.Trace(Constants.LOG_WARNING, $"An error occurred while querying map objects", e, this, nameof(QueryCacheAsync));
                                // If the batch fails, the whole query returns an empty list
                                // instead of unprefetched results.
                                return new List<IMapObject>();
                            }

                            if (prefetchResult != null)
                            {
                                foreach (var entity in prefetchResult)
                                {
                                    // Returned entities that were not requested are ignored, and
                                    // requested ids that come back without an entity leave their
                                    // objects unprefetched.
                                    if (prefetchEntities.TryGetValue(entity.Id, out List<IEntityMapObject> lst))
                                    {
                                        foreach (var entityMapObject in lst)
                                        {
                                            entityMapObject.SetEntity(entity);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Cancellation is checked once more after the prefetch, and an empty list is
                    // returned instead of throwing.
                    if (token?.IsCancellationRequested == true)
                        return new List<IMapObject>();

                    // A local iterator, so the predicate runs only as the caller enumerates the
                    // result and runs again on each new enumeration.
                    IEnumerable<IMapObject> GetMapObjects()
                    {
                        int processed = 0;
                        int selected = 0;
                        foreach (var item in mapObjects)
                        {
                            if (predicate(item))
                            {
                                // The count is incremented before the comparison, so at most
                                // maxResults items are yielded. For example, with maxResults 2 the
                                // third match makes selected 3 and ends the loop; maxResults 0
                                // yields nothing.
                                if (++selected > maxResults) break;
                                yield return item;
                            }

                            // The count is incremented after the test, so the token is checked at
                            // item 0, 500, 1000 and so on; cancellation ends the enumeration
                            // quietly instead of throwing.
                            if (processed++ % PrefetchTimerInterval == 0)
                            {
                                if (token?.IsCancellationRequested == true) break;
                            }
                        }
                    }

                    return GetMapObjects();
                })
                : Task.FromResult<IEnumerable<IMapObject>>(new List<IMapObject>());
        }

        /// <summary>
        /// With a control its MapId is returned as it is. Without one, the map id comes only from
        /// the system default map, and only when that map is geo-localized and has a provider;
        /// otherwise it is Guid.Empty. CurrentContext is not consulted.
        /// </summary>
        public async Task<Guid> GetMapIdAsync()
        {
            Guid mapEntityId = Guid.Empty;
            if (_mapControl != null)
            {
                mapEntityId = _mapControl.MapId;
            }
            else
            {
                IMapEntity mapEntity = await GetMapEntityAsync();
                if(mapEntity != null)
                {
                    mapEntityId = mapEntity.Id;
                }
            }

            return mapEntityId;
        }

        /// <summary>
        /// True when the current context supports the type or the type was added at run time; with
        /// no context only the run-time set counts.
        /// </summary>
        public bool IsMapObjectTypeSupported(Guid mapObjectType)
        {
            return (CurrentContext != null && CurrentContext.SupportsMapObjectType(mapObjectType))
                   || _dynamicSupportedMapObjectTypes.Contains(mapObjectType);
        }

        public void AddMapObjectTypeSupport(Guid mapObjectType)
        {
            _dynamicSupportedMapObjectTypes.Add(mapObjectType);
        }

        public IBounds GetViewArea()
        {
            return _mapControl?.ViewArea;
        }

        public async Task<T> PrefetchEntityAsync<T>(Guid entityId, params string[] fields) where T : Entity, new()
        {
            // Delegates to the prefetcher built in the constructor, which receives the requested
            // field aliases.
            return await _prefetcher.GetEntityAsync<T>(entityId, fields);
        }

        public Task GoToAsync(IBounds viewArea)
        {
            // Opens the map page with only the view area as its parameter, using the service's own
            // navigation service.
            var parameters = new Map.Parameters { ViewArea = viewArea };
            return _navigationService.NavigateAsync(Map.Id, parameters, false);
        }

        /// <summary>
        /// Requires both the Android runtime platform and the street-view key set to true in the
        /// advanced settings; it is evaluated on every access.
        /// </summary>
        public bool SupportsStreetView => Device.RuntimePlatform == Device.Android && _workspaceSecurityCenterClient.AdvancedSettings.ContainsKeyWithValue(Constants.SupportsStreetViewKey, true);

        /// <summary>
        /// Scans the control's loaded objects for camera entity objects whose distance to the
        /// location is within the radius, the limit included. It sorts them nearest first and keeps
        /// at most maximum of them. For example, cameras at distances 30, 80 and 120 with radius
        /// 100 and maximum 1 give only the one at 30. The work is synchronous and wrapped in a
        /// completed task.
        /// </summary>
        public Task<IList<IEntityMapObject>> RetrieveCamerasInRangeAsync(GeoCoordinate location, Distance radius, int maximum)
        {
            if (_mapControl == null)
                return Task.FromResult<IList<IEntityMapObject>>(new List<IEntityMapObject>());

            List<KeyValuePair<Distance, IEntityMapObject>> cameras = new List<KeyValuePair<Distance, IEntityMapObject>>();
            IList<IMapObject> mapObjects = _mapControl.MapObjects;
            if (mapObjects != null)
            {
                foreach (var mapObject in mapObjects)
                {
                    if (mapObject is IEntityMapObject entityMapObject && entityMapObject.Type == EntityTypeId.Camera)
                    {
                        Distance distance = GeoTools.GetDistance(entityMapObject.Latitude, entityMapObject.Longitude, location.Latitude, location.Longitude);
                        if (distance.CompareTo(radius) <= 0)
                        {
                            cameras.Add(new KeyValuePair<Distance, IEntityMapObject>(distance, entityMapObject));
                        }
                    }
                }
            }

            // OrderBy is stable, so cameras at the same distance keep their scan order; a maximum
            // of zero or less gives an empty list.
            var list = cameras.OrderBy(x => x.Key).Take(maximum).Select(x => x.Value).ToList();
            return Task.FromResult<IList<IEntityMapObject>>(list);
        }

        /// <summary>
        /// Picks a pin glyph and its tint for an entity type. The tint starts as white and stays
        /// white for every type without a branch, and those types get a null icon. The mobile app
        /// and the shape and text types listed last also get null.
        /// </summary>
        public BufferedImage GetIcon(Guid type, out Color tintColor)
        {
            tintColor = Color.White;
            BufferedImage icon = null;
            if (type == EntityTypeId.Camera)
            {
                tintColor = Color.FromHex("#008BC0");
                icon = ResourcesProvider.GetBufferedImage("pins/camera_glyph.png");
            }
            else if (type == EntityTypeId.Sequence)
            {
                tintColor = Color.FromHex("#008BC0");
                icon = ResourcesProvider.GetBufferedImage("pins/camera_sequence_glyph.png");
            }
            else if (type == EntityTypeId.Door)
            {
                tintColor = Color.FromHex("#C9243F");
                icon = ResourcesProvider.GetBufferedImage("pins/door_glyph.png");
            }
            else if (type == EntityTypeId.LPRUnit)
            {
                tintColor = Color.FromHex("#FFB444");
                icon = ResourcesProvider.GetBufferedImage("pins/lpr_glyph.png");
            }
            else if (type == EntityTypeId.TileLayout)
            {
                tintColor = Color.FromHex("#008BC0");
                icon = ResourcesProvider.GetBufferedImage("pins/layout_glyph.png");
            }
            else if (type == EntityTypeId.TilePlugin)
            {
                tintColor = Color.FromHex("#22282f");
                icon = ResourcesProvider.GetBufferedImage("pins/tileplugin_glyph.png");
            }
            else if (type == EntityTypeId.Alarm)
            {
                tintColor = Color.FromHex("#C7C7C7");
                icon = ResourcesProvider.GetBufferedImage("pins/alarm_glyph.png");
            }
            else if (type == EntityTypeId.Macro)
            {
                tintColor = Color.FromHex("#22282f");
                icon = ResourcesProvider.GetBufferedImage("pins/script_glyph.png");
            }
            else if (type == EntityTypeId.IntrusionArea)
            {
                tintColor = Color.FromHex("#C7C7C7");
                // The intrusion area and device types take their glyph from the font icon service
                // instead of an image resource.
                icon = _scFontIconService.GetBufferedImage(Icons.SideWindowArmed, 96);
            }
            else if (type == EntityTypeId.Device)
            {
                tintColor = Color.FromHex("#C7C7C7");
                icon = _scFontIconService.GetBufferedImage(Icons.I_SystemGeneric, 96);
            }
            else if (type == EntityTypeId.MobileApp || 
                     type == EntityTypeId.Polygon || 
                     type == EntityTypeId.Line || 
                     type == EntityTypeId.Ellipse || 
                     type == EntityTypeId.Rectangle || 
                     type == EntityTypeId.Area ||
                     type == EntityTypeId.Text)
                icon = null;

            return icon;
        }

        /// <summary>
        /// This fonction is used to search what svg file is matching in entity type.
        /// This function is used for Scfonticonservice to get a BufferedImage since we cant search via Parameters in _scFontIconService.
        /// </summary>
        /// <param name="type">Entity Type</param>
        /// <returns>Icon Path to search through svgs</returns>
        public Icons GetIconPath(Guid type)
        {
            // Types without a branch return Icons.NONE. The set of types handled here differs from
            // GetIcon: for example Rectangle, Area, Polygon and MobileUser get a value here, while
            // GetIcon returns null for the first three and has no branch for the last.
            Icons iconPath = Icons.NONE;
            if (type == EntityTypeId.Camera)
            {
                iconPath = Icons.Camera;
            }
            else if (type == EntityTypeId.Sequence)
            {
                iconPath = Icons.CamerasSequence;
            }
            else if (type == EntityTypeId.Door)
            {
                iconPath = Icons.Door;
            }
            else if (type == EntityTypeId.LPRUnit)
            {
                iconPath = Icons.LprUnit;
            }
            else if (type == EntityTypeId.TileLayout)
            {
                iconPath = Icons.Layout;
            }
            else if (type == EntityTypeId.TilePlugin)
            {
                iconPath = Icons.TilePlugin;
            }
            else if (type == EntityTypeId.Alarm)
            {
                iconPath = Icons.Alarm;
            }
            else if (type == EntityTypeId.Macro)
            {
                iconPath = Icons.Macro;
            }
            else if (type == EntityTypeId.Rectangle)
            {
                iconPath = Icons.Rectangle;
            }
            else if (type == EntityTypeId.Area)
            {
                iconPath = Icons.Area;
            }
            else if (type == EntityTypeId.Polygon)
            {
                iconPath = Icons.Polygon;
            }
            else if (type == EntityTypeId.Device)
            {
                iconPath = Icons.I_SystemGeneric;
            }
            else if (type == EntityTypeId.IntrusionArea)
            {
                iconPath = Icons.SideWindowArmed;
            }
            else if (type == EntityTypeId.MobileUser)
            {
                iconPath = Icons.MobileCredential;
            }

            return iconPath;
        }

        /// <summary>
        /// Asks every registered provider in component order, one after another, and concatenates
        /// their results without removing duplicates. Providers that report themselves unsupported
        /// are skipped, and so are providers that need geo-reference when the map is not
        /// geo-referenced.
        /// </summary>
        public async Task<List<IMapObject>> QueryMapObjectsAsync(CancellationToken cancellationToken, MapObjectProviderContext context)
        {
            List<IMapObject> result = new List<IMapObject>();
            foreach (IMapObjectProvider provider in _mapObjectProviders)
            {
                try
                {
                    if (!provider.IsSupported())
                    {
                        continue;
                    }

                    if(!context.IsGeoReferencedMap && provider.RequiresGeoReference)
                    {
                        continue;
                    }

                    var mapObjects = await provider.QueryAsync(context, cancellationToken);
                    if (mapObjects != null)
                    {
                        result.AddRange(mapObjects);
                    }
                }
                catch (Exception exception)
                {
                    Application.Current.Trace($"Error occurred with MapObjectProvider {provider.UniqueId}", exception, this, nameof(QueryMapObjectsAsync));
                }
            }
            return result;
        }

        /// <summary>
        /// Without a control the selection is set to null and no event is raised. Selecting the
        /// object that is already selected does nothing. Passing null, when something else is
        /// selected, sets the selection to null and raises the changed event with null.
        /// </summary>
        public async Task SelectAsync(IMapObject mapObject)
        {
            if (_mapControl == null)
            {
                SelectedLocatableObject = null;
                return;
            }

            if (SelectedLocatableObject != mapObject)
            {
                IEntityMapObject toSelectEntity = mapObject as IEntityMapObject;
                // An entity map object has its entity fetched through this service before it
                // becomes the selection.
                if (toSelectEntity != null) await toSelectEntity.PrefetchEntityAsync(this);

                PolygonMapObjectBase polygonMapObject = mapObject as PolygonMapObjectBase;
                if (polygonMapObject != null)
                {
                    // A polygon with no entity, or whose entity is an area, cannot be selected:
                    // the method returns and leaves the earlier selection and the event untouched.
                    if (polygonMapObject.Entity is IAreaEntity ||
                        polygonMapObject.Entity == null)
                        return;
                }

                SelectedLocatableObject = mapObject;
                SelectedLocatableObjectChanged?.Invoke(this, SelectedLocatableObject);
            }
        }

        public void ExposeItems(List<IMapObject> mapObjects)
        {
            ExposeItemsRequested?.Invoke(this, mapObjects);
        }

        /// <summary>
        /// A Guid source is matched on GuidValue or on the entity the object links to, and any
        /// other source by Equals. When no object matches a Guid, SelectionTargetRequested is
        /// raised so another party can locate it, and false is returned.
        /// </summary>
        public async Task<bool> SelectAsync(object source)
        {
            if (_mapControl == null)
                return false;

            bool selected = false;
            IList<IMapObject> mapObjects = _mapControl.MapObjects;
            if (mapObjects != null)
            {
                // A Guid source matches on GuidValue or Link; any other source is compared with
                // Equals on the object's Source. Objects with a null Source never match, and the
                // first match in the control's order wins.
                bool isSourceId = source is Guid;

                var sourceMapObjects = mapObjects.Where(x => x is ISourceMapObject).Cast<ISourceMapObject>();
                ISourceMapObject toSelect = sourceMapObjects.FirstOrDefault(x =>
                    x.Source != null && (isSourceId ? x.GuidValue.Equals((Guid)source) || x.Link == (Guid)source : x.Source.Equals(source)));

                if (toSelect != null)
                {
                    await SelectAsync(toSelect);
                    // Reports that a match was found and the selection call completed, even when
                    // that call left the selection as it was.
                    selected = true;
                }
                else if (isSourceId)
                {
                    SelectionTargetRequested?.Invoke(this, (Guid)source);
                }
            }

            return selected;
        }

        /// <summary>
        /// Matches on exact equality of both coordinates and the type, so a location that differs
        /// by any amount finds nothing; the first match in the control's order is selected.
        /// </summary>
        public async Task<bool> SelectAsync(GeoCoordinate location, Guid type)
        {
            if (_mapControl == null)
                return false;

            bool selected = false;
            IList<IMapObject> mapObjects = _mapControl.MapObjects;
            if (mapObjects != null)
            {
                IMapObject toSelect = mapObjects.FirstOrDefault(x => x.Latitude == location.Latitude &&
                                                                     x.Longitude == location.Longitude &&
                                                                     x.Type == type);
                if (toSelect != null)
                {
                    await SelectAsync(toSelect);
                    selected = true;
                }
            }
            return selected;
        }

        public void SetMapControl(IMapControl mapControl)
        {
            // The old selection is cleared while the old control is still set, so the clear is not
            // skipped by the null-control check; the same control given again keeps its selection.
            // The call is fire-and-forget, so _mapControl is swapped before the task finishes.
            if (mapControl != _mapControl)
            {
                // The null literal binds to the more specific IMapObject overload. The old
                // selection is cleared through that overload, and any error is only logged.
                SelectAsync(null).OnException(exception =>
                {
                    Application.Current.Trace(Constants.LOG_ERROR, "Unable to clear map selection", exception, null, nameof(SetMapControl));
                }).FireAndForget();
            }

            _mapControl = mapControl;
        }

        /// <summary>
        /// Uses the navigation service passed in, not the injected one, and does nothing when
        /// street view is not supported.
        /// </summary>
        public async Task ShowStreetView(INavigationService navigationService, GeoCoordinate location)
        {
            if (SupportsStreetView)
            {
                await navigationService.NavigateAsync(StreetView.Id, new StreetView.Parameters { Location = location });
            }
        }

        /// <summary>
        /// Asks each registered view builder in turn for views of the objects that have no view
        /// yet. The first view created for a given GuidValue wins and later ones are dropped. A
        /// builder that throws is logged and the next one runs. The result is null when there is no
        /// workspace, no control, no objects, or an outer error; it is an empty list when no
        /// builders are registered.
        /// </summary>
        public async Task<IList<IMapObjectView>> CreateViews(IList<IMapObject> mapObjects)
        {
            try
            {
                if (_workspace == null || _mapControl == null || mapObjects.Count == 0)
                    return null;

                List<IMapObjectView> createdViews = new List<IMapObjectView>(mapObjects.Count);
                var components = _workspace.Components.Get<IMapObjectViewBuilder>();
                if (components != null)
                {
                    HashSet<Guid> created = new HashSet<Guid>();

                    foreach (IMapObjectViewBuilder builder in components)
                    {
                        try
                        {
                            // The filter is deferred, and the created set grows only after a
                            // builder returns. For example, if builder A returns views for objects
                            // 1 and 2, builder B is offered only object 3.
                            IList<IMapObjectView> views = await builder.CreateViewsAsync(mapObjects.Where(x => !created.Contains(x.GuidValue)));
                            if (views != null)
                            {
                                foreach (IMapObjectView view in views)
                                {
                                    IMapObject mapObj = view.MapObject;
                                    // Views with no map object, and views for an object that
                                    // already has one, are discarded.
                                    if (mapObj != null && !created.Contains(mapObj.GuidValue))
                                    {
                                        createdViews.Add(view);
                                        created.Add(mapObj.GuidValue);
                                    }
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Application.Current.Trace($"Error occurred with MapObjectViewBuilder {builder.UniqueId}", e, this, nameof(CreateViews));
                        }
                    }
                }

                return createdViews;
            }
            catch (Exception e)
            {
                Application.Current.Trace($"An error has occurred while creating map views", e, this, nameof(CreateViews));
            }

            return null;
        }

        /// <summary>
        /// Keeps objects whose centre lies inside the bounds, or polygons whose points are visible
        /// in the bounds. It orders them by distance from their centre to the centre of the bounds
        /// and stops at maxItem. With a null list or null bounds the result is empty.
        /// </summary>
        public IEnumerable<IMapObject> FilterMapObjectsInBounds(IEnumerable<IMapObject> mapObjects, IBounds bounds, int maxItem)
        {
            List<MapObjectInfo> result = new List<MapObjectInfo>();
            HashSet<Guid> cameras = new HashSet<Guid>();
            List<IMapObject> final = new List<IMapObject>();
            if (mapObjects != null && bounds != null)
            {
                foreach (IMapObject mapObject in mapObjects)
                {
                    GeoCoordinate mapObjectCenter = new GeoCoordinate(mapObject.Latitude, mapObject.Longitude);
                    var isMapObjectVisible = (mapObject is IPolygonMapObject polygon && GeoMath.IsPolygonVisibleInBounds(polygon.Points, bounds))
                                            || GeoMath.Contains(bounds, mapObjectCenter);
                    if (isMapObjectVisible)
                    {
                        MapObjectInfo mo = new MapObjectInfo();
                        // A polygon's distance is measured from its own Latitude and Longitude,
                        // not from its points.
                        mo.Distance = mapObjectCenter.DistanceTo(bounds.Center);
                        mo.MapObject = mapObject;
                        if (mapObject.Link.HasValue && mapObject.Link.Value != Guid.Empty)
                        {
                            cameras.Add(mapObject.Link.Value);
                        }

                        result.Add(mo);
                    }
                }

                var ordered = result.OrderBy(x => x.Distance);
                foreach (var mapObjInfo in ordered)
                {
                    if (mapObjInfo.MapObject.Link.HasValue && mapObjInfo.MapObject.Link.Value != Guid.Empty)
                    {
                        if (cameras.Contains(mapObjInfo.MapObject.Link.Value))
                        {
                            final.Add(mapObjInfo.MapObject);
                        }
                    }
                    else
                    {
                        final.Add(mapObjInfo.MapObject);
                    }

                    // The count is checked after each add, so one object is returned whenever any
                    // is visible, even when maxItem is zero.
                    if (final.Count >= maxItem)
                        break;
                }

                return final;
            }

            return final;
        }

        /// <summary>
        /// Returns the first engine, in the service's order, that marks itself as default, or null
        /// when none does.
        /// </summary>
        public IMapEngineImplementation GetDefaultMapEngine()
        {
            var mapEngines = GetAvailableMapEngines();
            foreach (var mapEngine in mapEngines)
            {
                if (mapEngine.IsDefaultMapEngine)
                    return mapEngine;
            }

            return null;
        }

        /// <summary>
        /// Returns the first engine that supports the provider. When none does, a provider missing
        /// from MapProviders.AllMapProviders falls back to the default engine, while a listed
        /// provider gives null. IsMapProviderSupported therefore reports true for an unlisted
        /// provider whenever a default engine exists.
        /// </summary>
        public IMapEngineImplementation GetMapEngineForProvider(Guid providerId)
        {
            var mapEngines = GetAvailableMapEngines();
            foreach (var mapEngine in mapEngines)
            {
                if (mapEngine.IsSupported(providerId))
                    return mapEngine;
            }

            if (!MapProviders.AllMapProviders.Contains(providerId))
                return GetDefaultMapEngine();

            return null;
        }

        public bool IsMapProviderSupported(Guid providerId)
        {
            IMapEngineImplementation mapEngine = GetMapEngineForProvider(providerId);
            return mapEngine != null;
        }

        /// <summary>
        /// Fetches the engines when the cache is null or empty, so an empty answer from the engine
        /// service is asked for again on the next call. A copy is returned, so callers cannot
        /// change the cache.
        /// </summary>
        private IList<IMapEngineImplementation> GetAvailableMapEngines()
        {
            if (_allMapEngines == null || !_allMapEngines.Any())
            {
                _allMapEngines = _mapEngineService.GetMapEngines().ToList();
            }

            return _allMapEngines.ToList();
        }

        /// <summary>
        /// Returns the system default map only when it is set, is not Guids.DefaultMapId, loads, is
        /// geo-localized and has a non-empty provider; any failed check gives null.
        /// </summary>
        private async Task<IMapEntity> GetMapEntityAsync()
        {
            var system = await _workspaceSecurityCenterClient.GetEntityAsync<ISystemConfigurationEntity>(Guids.SystemConfiguration);
            if (system == null)
                return null;

            var systemMapId = await system.GetDefaultSystemMapAsync();
            if (systemMapId == Guid.Empty || systemMapId == Guids.DefaultMapId)
            {
                return null;
            }

            var systemMap = await _workspaceSecurityCenterClient.GetEntityAsync<IMapEntity>(systemMapId, Constants.FieldAlias.GEO_LOCALIZED, Constants.FieldAlias.PROVIDER_ID);
            if (systemMap == null)
            {
                return null;
            }

            if (!systemMap.GeoLocalized)
            {
                return null;
            }

            if (systemMap.ProviderId == Guid.Empty)
            {
                return null;
            }

            return systemMap;

        }

        /// <summary>
        /// Resets the context, the types added at run time and the engine cache; the control, the
        /// selection and the stored search pin are left as they are.
        /// </summary>
        private void OnUserLoggedOffEvent()
        {
            CurrentContext = null;
            _dynamicSupportedMapObjectTypes.Clear();
            _allMapEngines?.Clear();
        }

        /// <summary>
        /// Pairs a map object with its distance to the centre of the bounds so
        /// FilterMapObjectsInBounds can sort by it.
        /// </summary>
        private class MapObjectInfo
        {
            public IMapObject MapObject { get; set; }
            public double Distance { get; set; }
        }

        /// <summary>
        /// Without a control the pin is neither stored nor shown. Otherwise it is stored, passed to
        /// the control, and the view moves to a GeoBounds built from the pin's location and 150d.
        /// </summary>
        public void SetSearchPin(SearchPinInfo pin)
        {
            if (_mapControl == null)
                return;

            _lastSearchPinInfo = pin;
            _mapControl.SetSearchPin(pin);
            SetViewArea(new GeoBounds(pin.Location, 150d));
        }

        public SearchPinInfo GetLastSearchPin()
        {
            return _lastSearchPinInfo;
        }

        public void ClearSearchPin()
        {
            _lastSearchPinInfo = null;
            // The stored pin is cleared first. The control is only called when one is set.
            _mapControl?.ClearSearchPin();
        }

        public void SetViewArea(IBounds viewArea)
        {
            // Does nothing while no control is set.
            _mapControl?.MoveToRegion(viewArea, true);
        }
    }
}
