using Lantedor.Sdk.Rest.Client.Client.Enumerations;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Workspace;
using Lantedor.Workspace.Components;
using Lantedor.Workspace.Components.Maps;
using Lantedor.Extensions;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Interface;
using Lantedor.Mobile.Interfaces.Maps;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Maps.Components.MapObjectProviders;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Mobile.IntrusionDetection.Maps
{
	/// <summary>
	/// Class for providing access to MapObject instances of IntrusionPanelsMap type.
	/// </summary>
	/// <seealso>
	///     <cref>Lantedor.Mobile.Maps.Components.MapObjectProviders.MapObjectProviderBase</cref>
	/// </seealso>
	/// <summary>
	/// IntrusionMapObjectProvider for mobile client
	/// Retrieves all map objects of type intrusion panels, with client-side caching using Lantedor.Sdk.Rest.Client.Client.Interfaces.IEntityCacheTask.
	/// The cache is updated based on the asset change notifications implemented
	/// </summary>
	[SuppressMessage("Dispose", "CA2213:Disposable fields should be disposed.", Justification = "_cache is already disposed in the ClearAsync method.")]
	internal class IntrusionMapObjectProvider : MapObjectProviderBase, IMapObjectProvider, IComponent, IDisposable
	{
		/// <summary>
		/// The component identifier
		/// </summary>
		private static readonly Guid ComponentId = new Guid("1a397723-4a23-4e84-a33b-3bebb15b31b0");

		/// <summary>
		/// Gets a value indicating whether this <see cref="IMapObjectProvider" /> requires geo-reference.
		/// </summary>
		/// <value>
		/// <c>true</c> if geo-reference is a requirement to use this provider; otherwise, <c>false</c>.
		/// </value>
		public override bool RequiresGeoReference => false;

		/// <summary>
		/// Gets a value indicating whether [enable mobile functionality].
		/// </summary>
		/// <value>
		///   <c>true</c> by default for this provider.
		/// </value>
		public bool IsEnabled { get; set; } = true;

		/// <summary>
		/// Gets the priority.
		/// </summary>
		/// <value>
		/// The priority.
		/// </value>
		public int Priority { get; } = 501;

		/// <summary>
		/// Gets the unique identifier.
		/// </summary>
		/// <value>
		/// The unique identifier.
		/// </value>
		public Guid UniqueId { get; } = ComponentId;

		/// <summary>
		/// Supported entity types
		/// </summary>
		protected override IList<string> SupportedEntityTypes { get; } = new ReadOnlyCollection<string>(new List<string>
		{
			"Devices",
			"IntrusionAreas",
			"Shapes",
		});

		/// <summary>
		/// The cache
		/// </summary>
		private IEntityCacheTask _cache;

		/// <summary>
		/// The map service
		/// </summary>
		private readonly IMapService _mapService;

		/// <summary>
		/// The security center client
		/// </summary>
		private readonly IWorkspaceSecurityCenterClient _scClient;

		/// <summary>
		/// Invalidated event
		/// </summary>
		public event EventHandler<InvalidatedEventArgs> Invalidated;

		/// <summary>
		/// Initializes a new instance of the <see cref="IntrusionMapObjectProvider"/> class.
		/// </summary>
		/// <param name="scClient">The security center client.</param>
		/// <param name="mapService">The map service.</param>
		/// <param name="allowedEntityTypeService">The allowed entity type service.</param>
		public IntrusionMapObjectProvider(
			IWorkspaceSecurityCenterClient scClient,
			IMapService mapService,
			IAllowedEntityTypeService allowedEntityTypeService)
			: base(allowedEntityTypeService)
		{
			_mapService = mapService;
			_scClient = scClient;
		}

		public async Task<IList<IMapObject>> QueryAsync(MapObjectProviderContext context, CancellationToken? token = null)
		{
			CreateCacheIfNotAlreadyCreated();
			// The map's objects are loaded twice: first in minimized form to decide which ones
			// this provider keeps, then in full form only for the kept ids. Keys are GuidValue, so
			// two objects with the same id would make ToDictionary throw.
			var mapObjects = (await GetAllProvidableMapObjects(context.MapId, false)).ToDictionary(mapObject => mapObject.GuidValue);
			// Objects this provider already put in the map service cache are reused as they are.
			// Only ids missing from that cache are built as new map objects, so objects already
			// shown keep the same instance.
			var queried = await _mapService.QueryCacheAsync(mapObject => mapObjects.ContainsKey(mapObject.GuidValue), UniqueId, null, int.MaxValue, false, token);
			var existingMapObjects = queried.ToDictionary(mapObject => mapObject.GuidValue);
			var newMapObjects = mapObjects.Where(entry => !existingMapObjects.ContainsKey(entry.Key)).Select(entry => entry.Value);

			// Change detection is registered on every query. Each asset change then re-runs
			// InvalidateMapObjects for this map and raises Invalidated with the differences.
			await ListenToInvalidateAsync(context.MapId);
			var result = CreateMapObjects(newMapObjects);
			result.AddRange(existingMapObjects.Values);
			return result;
		}

		/// <summary>
		/// Searches the asynchronous.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="token">The token.</param>
		/// <returns></returns>
		public async Task<List<MapSearcherResult>> SearchAsync(MapSearcherContext context, CancellationToken? token = null)
		{
			CreateCacheIfNotAlreadyCreated();
			// Search runs on minimized objects and never returns shapes. Names match when they
			// contain the text anywhere, ignoring case with invariant culture, so "door" matches
			// "Back Door 2".
			var mapObjects = (await GetAllProvidableMapObjects(context.MapId, true))
				.Where(mapObject => !mapObject.IsShape())
				.Where(mapObject => StringContains(mapObject.Name, context.Text, StringComparison.InvariantCultureIgnoreCase));
			return CreateSearchResults(mapObjects, context);
		}

		/// <summary>
		/// Clears the cache.
		/// </summary>
		public Task ClearAsync()
		{
			// After this the cache is null, and the next query or search builds a new one.
			_cache?.Dispose();
			_cache = null;
			return Task.CompletedTask;
		}

		#region IDisposable

		/// <summary>
		/// Releases corresponding resources.
		/// </summary>
		public void Dispose()
		{
			// ClearAsync runs on the thread pool and this call blocks until it finishes.
			Task.Run(async delegate { await ClearAsync(); }).Wait();
		}

		#endregion

		/// <summary>
		/// Creates the cache if not already created.
		/// </summary>
		private void CreateCacheIfNotAlreadyCreated()
		{
			// The entity monitor is built lazily on first use. It stays shared until ClearAsync
			// releases it.
			if (_cache == null)
			{
				_cache = _scClient.BuildEntityMonitor();
			}
		}

		private async Task<IEnumerable<IMobileMapObject>> GetAllProvidableMapObjects(Guid mapId, bool minimize)
		{
			// Filtering always uses minimized objects, because only type, link and name are needed
			// to decide. When minimize is false, a second load fetches full data, but only for the
			// ids that passed the filter.
			var allMapObjects = await GetAllMapObjects(mapId, true);
			var filteredMapObjects = await allMapObjects.WhereAsync(IsMapObjectProvidableAsync);
			if (minimize) return filteredMapObjects;
			
			return await GetAllMapObjects(mapId, filteredMapObjects.Select(mapObject => mapObject.GuidValue), false);
		}

		private async Task<IEnumerable<IMobileMapObject>> GetAllMapObjects(Guid mapId, bool minimize)
		{
			// An unknown map id, or a map not in the cache, yields an empty sequence instead of an
			// error.
			var map = await _cache.GetEntityAsync<IMobileMapEntity>(mapId);
			if (map != null)
			{
				return await map.GetMapObjectsAsync(minimize, null);
			}

			return Enumerable.Empty<IMobileMapObject>();
		}

		private async Task<IEnumerable<IMobileMapObject>> GetAllMapObjects(Guid mapId, IEnumerable<Guid> filter, bool minimize)
		{
			var map = await _cache.GetEntityAsync<IMobileMapEntity>(mapId);
			if (map != null)
			{
				return await map.GetMapObjectsAsync(minimize, filter.ToList());
			}

			return Enumerable.Empty<IMobileMapObject>();
		}

		private async Task<bool> IsMapObjectProvidableAsync(IMobileMapObject mapObject)
		{
			// An object must pass two checks: the map service must support its type, and its
			// entity type name must be in the allowed list. The shape and device checks below can
			// only narrow this result further, since &= keeps an earlier false.
			var isEntityTypeProvidable = _mapService.IsMapObjectTypeSupported(mapObject.Type) && 
									AllowedEntityTypes.Contains(ConvertMapObjectType(mapObject.Type));

			if (mapObject.IsShape())
			{
				// A shape counts only when it is linked to an entity that exists and is an
				// intrusion area. Unlinked shapes and shapes linked to any other entity are
				// dropped.
				if (mapObject.Link == null || mapObject.Link.Value == Guid.Empty) return false;
				
				var entity = await _scClient.GetEntityAsync<IEntity>(mapObject.Link.Value);
				if (entity == null) return false;

				isEntityTypeProvidable &= entity.EntityType == "IntrusionAreas";
			}

			if (mapObject.Type == EntityTypeId.Device)
			{
				if (mapObject.Link == null)	return false;

				// Only the DeviceType field is requested. Devices are kept only when they are
				// alarm panel inputs or outputs.
				var deviceEntity = await _scClient.GetEntityAsync<IDeviceEntity>(mapObject.Link.Value, "DeviceType");
				if (deviceEntity == null) return false;

				var isIntrusionInputDevice = deviceEntity.DeviceType == "AlarmPanelInput";
				var isIntrusionOutputDevice = deviceEntity.DeviceType == "AlarmPanelOutput";

				isEntityTypeProvidable &= isIntrusionInputDevice | isIntrusionOutputDevice;
			}

			return isEntityTypeProvidable;
		}

		private string ConvertMapObjectType(Guid type)
		{
			if (type == EntityTypeId.Device) return "Devices";
			if (type == EntityTypeId.IntrusionArea) return "IntrusionAreas";
			if (EntityTypeId.IsShape(type)) return "Shapes";

			// Types outside these three map to an empty string.
			return string.Empty;
		}
		
		/// <summary>
		/// Invalidates the map objects than need to be updated on the map.
		/// </summary>
		/// <param name="mapId">The map identifier.</param>
		private async Task InvalidateMapObjects(Guid mapId)
		{
			var toAdd = new List<IMapObject>();
			var toRemove = new List<IMapObject>();
			var toInvalidate = new List<IMapObject>();
			var outdatedPolygonMapObjectstoQuery = new List<IPolygonMapObject>();

			// The minimized current state is compared with what the map service already holds for
			// this provider. Cached ids no longer present go to toRemove, new ids go to toAdd, and
			// ids in both are checked for changes.
			var allMapObjects = await GetAllProvidableMapObjects(mapId, true);
			var mapObjects = allMapObjects.ToDictionary(mapObject => mapObject.GuidValue);
			var queried = await _mapService.QueryCacheAsync(mapObject => true, UniqueId);
			var existingMapObjects = queried.ToDictionary(mapObject => mapObject.GuidValue);

			existingMapObjects.Where(existingMapObject => !mapObjects.ContainsKey(existingMapObject.Key)).Select(entry => entry.Value).ForEach(toRemove.Add);
			mapObjects.Where(mapObject => !existingMapObjects.ContainsKey(mapObject.Key)).Select(entry => entry.Value).ForEach(toAdd.Add);
			mapObjects
				.Where(mapObject => existingMapObjects.ContainsKey(mapObject.Key))
				.Select(entry => entry.Key)
				.ForEach(mapObjectId =>
				{
					var newMapObject = mapObjects[mapObjectId];
					var oldMapObject = existingMapObjects[mapObjectId];
					var needsInvalidation = false;

					// Only a change in position marks an object as outdated. Other property
					// changes of an existing object are not detected here.
					needsInvalidation |= !oldMapObject.Latitude.Equals(newMapObject.Latitude);
					needsInvalidation |= !oldMapObject.Longitude.Equals(newMapObject.Longitude);

					if (needsInvalidation)
					{
						// The existing instance is updated in place, so the map keeps its
						// reference and only needs to redraw it.
						oldMapObject.Longitude = newMapObject.Longitude;
						oldMapObject.Latitude = newMapObject.Latitude;

						// A polygon's points depend on full data that the minimized objects do not
						// carry. Outdated polygons are therefore reloaded together and rebuilt
						// below, not just invalidated.
						if (oldMapObject is IPolygonMapObject polygon)
						{
							//Polygon Map objects need to be re-created.
							outdatedPolygonMapObjectstoQuery.Add(polygon);
						}
						else
						{
							toInvalidate.Add(oldMapObject);
						}
					}
				});

			if (outdatedPolygonMapObjectstoQuery.Any())
			{
				var filter = outdatedPolygonMapObjectstoQuery.Select(outdatedPolygon => outdatedPolygon.GuidValue);
				var queriedPolygonMapObjects = await GetAllMapObjects(mapId, filter, false);
				var uptodatePolygonMapObjects = queriedPolygonMapObjects.ToDictionary(uptodatePolygon => uptodatePolygon.GuidValue);

				// A polygon missing from the reload keeps its old points and is not invalidated.
				// Its position fields have already been overwritten above.
				outdatedPolygonMapObjectstoQuery.Where(outdatedPolygon => uptodatePolygonMapObjects.ContainsKey(outdatedPolygon.GuidValue)).ForEach(outdatedPolygon =>
				{
					var uptodatePolygon = uptodatePolygonMapObjects[outdatedPolygon.GuidValue];
					var udpatedPolygonMapObject = CreatePolygonMapObject(uptodatePolygon);

					if (udpatedPolygonMapObject != null)
					{
						// The new points are copied into the existing polygon, so its identity on
						// the map is preserved.
						outdatedPolygon.Points.Clear();
						udpatedPolygonMapObject.Points.ForEach(outdatedPolygon.Points.Add);
						toInvalidate.Add(outdatedPolygon);
					}
				});
			}

			// Invalidated is raised only when something changed. Added objects are loaded again in
			// full, because toAdd holds minimized objects.
			if (toAdd.Any() || toRemove.Any() || toInvalidate.Any())
			{
				var filter = toAdd.Select(mapObject => mapObject.GuidValue);
				var fullDataMapObjectsToAdd = toAdd.Any() ? await GetAllMapObjects(mapId, filter, false) : Enumerable.Empty<IMobileMapObject>();
				var addedItems = CreateMapObjects(fullDataMapObjectsToAdd);

				Invalidated?.Invoke(this, new InvalidatedEventArgs(addedItems, toRemove, toInvalidate));
			}
		}

		/// <summary>
		/// Creates the polygon map object.
		/// </summary>
		/// <param name="polygonMapObject">The polygon map object.</param>
		/// <returns></returns>
		/// <exception cref="InvalidOperationException">Unsupported polygon map object type.</exception>
		private IPolygonMapObject CreatePolygonMapObject(IMapObject polygonMapObject)
		{
			// Only these four shape types are supported. Any other type passed in throws
			// InvalidOperationException.
			if (polygonMapObject.Type == EntityTypeId.Polygon)
			{
				return new PolygonMapObject(UniqueId, polygonMapObject, polygonMapObject.Link);
			}
			else if (polygonMapObject.Type == EntityTypeId.Rectangle)
			{
				return new RectangleMapObject(UniqueId, polygonMapObject, polygonMapObject.Link);
			}
			else if (polygonMapObject.Type == EntityTypeId.Area)
			{
				return new AreaPolygonMapObject(UniqueId, polygonMapObject, polygonMapObject.Link);
			}
			else if (polygonMapObject.Type == EntityTypeId.Ellipse)
			{
				return new EllipseMapObject(UniqueId, polygonMapObject, polygonMapObject.Link);
			}

			throw new InvalidOperationException($"Unsupported polygon map object type: {polygonMapObject.Type}");
		}

		/// <summary>
		/// Creates the map objects.
		/// </summary>
		/// <param name="newMapObjects">The new map objects.</param>
		/// <returns></returns>
		private List<IMapObject> CreateMapObjects(IEnumerable<IMapObject> newMapObjects)
		{
			return newMapObjects.Select<IMapObject, IMapObject>(mapObject =>
			{
				// Shapes become polygon objects, devices become device objects, and everything
				// else becomes a generic entity object linked through Link.
				if (mapObject.IsShape()) return CreatePolygonMapObject(mapObject);

				if (mapObject.Type == EntityTypeId.Device)
				{
					return new DeviceMapObject(UniqueId, mapObject, mapObject.Link.Value);
				}

				return new EntityMapObject(UniqueId, mapObject, mapObject.Link.Value);
			}).ToList();
		}

		/// <summary>
		/// Listen to invalidate from cache at every asset change
		/// </summary>
		/// <param name="mapId">The map identifier.</param>
		private async Task ListenToInvalidateAsync(Guid mapId)
		{
			var map = await _cache.GetEntityAsync<IMobileMapEntity>(mapId);

			if (map != null)
			{
				await _cache.DetectRelationChangeAsync(() => map.GetMapObjectsAsync(true, null), null, async (_, __) =>
				{
					await InvalidateMapObjects(mapId);
				});
			}
		}

		/// <summary>
		/// Creates the search results.
		/// </summary>
		/// <param name="mapObjects">The map objects.</param>
		/// <param name="context">The context.</param>
		/// <returns></returns>
		private List<MapSearcherResult> CreateSearchResults(IEnumerable<IMobileMapObject> mapObjects, MapSearcherContext context)
		{
			// The name is lowercased with the invariant culture, and the distance is measured from
			// the user's current location to the object's latitude and longitude.
			var results = mapObjects.Select(mapObject => new MapObjectMapSearcherResult(_mapService, mapObject, mapObject.Name.ToLowerInvariant(), GetDistanceBetween(mapObject, context.CurrentLocation))).ToList<MapSearcherResult>();

			return results;
		}
		private Distance GetDistanceBetween(IMobileMapObject mapObject, GeoCoordinate location)
		{
			return GeoTools.GetDistance(location, new GeoCoordinate(mapObject.Latitude, mapObject.Longitude));
		}
		/// <summary>
		/// Checks whether a string contains the target using the given comparison.
		/// </summary>
		/// <param name="str">The string to be checked.</param>
		/// <param name="target">The target.</param>
		/// <param name="comparison">The comparison.</param>
		/// <returns></returns>
		private bool StringContains(string str, string target, StringComparison comparison)
		{
			// A null name counts as no match.
			var targetIndex = str?.IndexOf(target, comparison) ?? -1;
			return !(targetIndex == -1);
		}

		/// <summary>
		/// Test if a map object from some provider is provided by this provider.
		/// </summary>
		/// <param name="mapObject">The map object.</param>
		/// <returns></returns>
		public static bool Provided(IEntityMapObject mapObject)
		{
			// An object belongs to this provider only when its ProviderId equals this component's
			// fixed id.
			return mapObject.ProviderId == ComponentId;
		}
	}
}
