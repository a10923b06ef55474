/*
 * Supplies map objects for mobile applications on geo-referenced maps and keeps them current from
 * server events. QueryAsync loads a map's dynamic "Applications" objects into a buffer keyed by
 * entity id, and SearchAsync matches names against a copy of that buffer. Update events either
 * modify a buffered object or, unless the reported state is "NotRunning", create and buffer a new
 * one. Each change is queued in the added or invalidated list, and a debouncer later raises one
 * Invalidated event for the whole batch and clears the lists. Dispose stops the debouncer and
 * cache monitor and unsubscribes from events.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Mobile.Client.Model;
using Lantedor.Mobile.Client.Model.Event;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Interfaces;
using Lantedor.Mobile.Interfaces.Maps;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Sdk.Rest.Client.Client.Args;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Workspace;
using Lantedor.Workspace.Attributes;
using Lantedor.Workspace.Components.Maps;
using Xamarin.Forms;
using IMapObjectProvider = Lantedor.Workspace.Components.Maps.IMapObjectProvider;
using IMapObject = Lantedor.Sdk.Rest.Client.Client.Interfaces.IMapObject;

namespace Lantedor.Mobile.Maps.Components.MapObjectProviders
{
	[PrivilegeUsage("ED662EA4-57E3-4DF5-BBB2-6E9FC5FBBF93")]
	public sealed class MobilesMapObjectProvider : MapObjectProviderBase, IMapObjectProvider
	{
		public bool IsEnabled { get; set; } = true;
		
		/// <summary>
		/// Entity types declared to the base class; a new read-only list is built on every access.
		/// </summary>
		protected override IList<string> SupportedEntityTypes =>
			new ReadOnlyCollection<string>(new List<string>{ "Applications" });

		public int Priority => 10;

		public Guid UniqueId => ComponentId;
		
		public override bool RequiresGeoReference => true;

		public event EventHandler<InvalidatedEventArgs> Invalidated;

		/// <summary>
		/// Fixed id, exposed as UniqueId and passed as the owner of every MobileMapObject created
		/// here.
		/// </summary>
		private static readonly Guid ComponentId = new Guid("{6F398FC9-17F0-4070-90F2-27D7A2763CDE}");

		/// <summary>
		/// Map objects keyed by entity id; QueryAsync rebuilds it, update events for unknown
		/// running entities extend it, and every access locks on the dictionary itself.
		/// </summary>
		private readonly Dictionary<Guid, Mobile.Maps.MobileMapObject> _buffer = new Dictionary<Guid, MobileMapObject>();

		private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;

		private readonly IMapService _mapService;

		private Debouncer _debouncer;

		private IEntityCacheTask _cacheTask;

		/// <summary>
		/// Objects changed since the last batched Invalidated event; guarded by _changesLock.
		/// </summary>
		private readonly List<Sdk.Rest.Client.Client.Interfaces.IMapObject> _invalidated = new List<Sdk.Rest.Client.Client.Interfaces.IMapObject>();

		/// <summary>
		/// Objects created since the last batched Invalidated event; guarded by _changesLock.
		/// </summary>
		private readonly List<Sdk.Rest.Client.Client.Interfaces.IMapObject> _added = new List<Sdk.Rest.Client.Client.Interfaces.IMapObject>();

		private readonly object _changesLock = new object();

		internal MobilesMapObjectProvider(
			IWorkspaceSecurityCenterClient scClient,
			IMapService mapService,
			IAllowedEntityTypeService allowedEntityTypeService) : base(allowedEntityTypeService)
		{
			_workspaceSecurityCenterClient = scClient;
			_mapService = mapService;

			// The debouncer is created before subscribing, so events arriving at once can already
			// schedule OnPerformUpdates.
			_debouncer = new Debouncer(false, OnPerformUpdates, 1000, 1000);
			_workspaceSecurityCenterClient.EventReceived += OnEventReceived;
			// The monitor is only held so ClearAsync can reset it and Dispose can dispose it.
			_cacheTask = _workspaceSecurityCenterClient.BuildEntityMonitor(
				1000, 
				1000 * 10, 
				null
			);
		}

		public async Task<IList<IMapObject>> QueryAsync(MapObjectProviderContext context, CancellationToken? token = null)
		{
			IList<Sdk.Rest.Client.Client.Interfaces.IMapObject> result = new List<Sdk.Rest.Client.Client.Interfaces.IMapObject>();

			// Image maps get an empty result and leave the buffer untouched.
			if (context.MapType == MapProviders.Image)
			{
				return result;
			}

			var map = await _workspaceSecurityCenterClient.GetEntityAsync<MobileMapEntity>(context.MapId);
			var mapObjects = await map.GetDynamicMapObjectsAsync(new List<string> { "Applications" });
			if (mapObjects != null)
			{
				lock (_buffer)
				{
					// Clearing first makes the buffer mirror only the last queried map, so objects
					// from an earlier map no longer match in updates or searches.
					_buffer.Clear();
					foreach (var mobile in mapObjects)
					{
						// Objects with both coordinates zero count as unpositioned and are
						// skipped, as is the local application's own entry.
						if (HasValidPosition(mobile))
						{
							if (mobile.GuidValue != _workspaceSecurityCenterClient.MobileApplicationId)
							{
								var mapObject = new Mobile.Maps.MobileMapObject(UniqueId, mobile);
								_buffer.Add(mobile.GuidValue, mapObject);
								result.Add(mapObject);
							}
						}
					}
				}
			}

			return result;
		}

		public Task<List<MapSearcherResult>> SearchAsync(MapSearcherContext context, CancellationToken? token = null)
		{
			List<MapSearcherResult> result = new List<MapSearcherResult>();

			IEnumerable<Mobile.Maps.MobileMapObject> buffers;
			lock (_buffer)
			{
				// Snapshot copy so filtering runs without holding the buffer lock.
				buffers = new List<Mobile.Maps.MobileMapObject>(_buffer.Values);
			}
			
			foreach (Mobile.Maps.MobileMapObject mo in buffers)
			{
				if (!AllowedEntityTypes.Contains(mo.GetEntityTypeName()))
				{
					continue;
				}

				// Stricter than HasValidPosition: an object at latitude 0, longitude 12 is
				// returned by QueryAsync but never found here.
				if (mo.Latitude == 0 || mo.Longitude == 0)
				{
					continue;
				}

				// Only the name is lowercased, so the match ignores case only for lowercase search
				// text: name "Van 3" matches "van" but not "Van".
				string text = mo.Name?.ToLowerInvariant();

				if (string.IsNullOrEmpty(text))
				{
					continue;
				}

				if (text.Contains(context.Text))
				{
					// Distance stays null when the caller has no current location.
					Distance? distance = context.CurrentLocation == null ? null : GeoTools.GetDistance(context.CurrentLocation, new GeoCoordinate(mo.Latitude, mo.Longitude));

					result.Add(new MapObjectMapSearcherResult(_mapService, mo, mo.Name, distance, Lantedor.Enums.Icons.Application));
				}
			}

			return Task.FromResult(result);
		}

		public async Task ClearAsync()
		{
			// Only the cache monitor is reset; the buffer and pending change lists stay as they
			// are.
			if (_cacheTask != null)
			{
				await _cacheTask.ResetAsync();
			}
		}

		private bool HasValidPosition(IMapObject mo)
		{
			// A position is invalid only when both coordinates are zero.
			return mo.Latitude != 0 || mo.Longitude != 0;
		}

		#region Events

		private void OnInvalidated(InvalidatedEventArgs e)
		{
			Invalidated?.Invoke(this, e);
		}

		private void OnEventReceived(object sender, EventReceivedArgs e)
		{
			if (e.Event.EventType == "MapObjectUpdateEvent")
			{
				if (e.Event is MapObjectUpdateEvent mobileMapObjectUpdateEvent)
				{
					// Resolve name changes while map object is selected.
					bool nameOrPositionChanged = true;
					Mobile.Maps.MobileMapObject mapObject;
					lock (_buffer)
					{
						// An unknown entity leaves mapObject null and the flag true, so
						// OnEntityMapObjectChanged treats it as a possible new object.
						if (_buffer.TryGetValue(mobileMapObjectUpdateEvent.SourceEntity, out mapObject))
						{
							// An empty description never counts as a rename; a moved position also
							// counts, but a change in heading or running state alone does not.
							nameOrPositionChanged = !string.IsNullOrEmpty(mobileMapObjectUpdateEvent.SourceEntityDesc) && mapObject.Name != mobileMapObjectUpdateEvent.SourceEntityDesc;

							nameOrPositionChanged |=
								mobileMapObjectUpdateEvent.Latitude != mapObject.Latitude || mobileMapObjectUpdateEvent.Longitude != mapObject.Longitude;
						}
					}

					if (nameOrPositionChanged)
					{
						OnEntityMapObjectChanged(mapObject, mobileMapObjectUpdateEvent.SourceEntity, mobileMapObjectUpdateEvent.SourceEntityDesc, mobileMapObjectUpdateEvent.Latitude, mobileMapObjectUpdateEvent.Longitude, mobileMapObjectUpdateEvent.Heading, mobileMapObjectUpdateEvent.RunningState);
					}
				}
			}
		}

		/// <summary>
		/// Async void, so nothing awaits it; failures are caught and traced below instead of
		/// propagating.
		/// </summary>
		private async void OnEntityMapObjectChanged(
			Mobile.Maps.MobileMapObject mapObject,
			Guid entityId,
			string name,
			double latitude,
			double longitude,
			double heading,
			string runningState)
		{
			try
			{
				if (mapObject != null)
				{
					if (!string.IsNullOrEmpty(name))
					{
						mapObject.Name = name;
						mapObject.IsPrefetched = false;
					}
					// Coordinates and heading are written even when the name is empty.
					mapObject.Latitude = latitude;
					mapObject.Longitude = longitude;
					mapObject.Heading = heading;
					// Awaited before queuing, so the object is queued only after its running state
					// is applied; if this throws, nothing is queued and the catch traces it.
					await mapObject.SetRunningStateAsync(runningState);
					lock (_changesLock)
					{
						_invalidated.Add(mapObject);
					}

					_debouncer?.Trigger();
				}
				else if (runningState != "NotRunning")
				{
					if (entityId != _workspaceSecurityCenterClient.MobileApplicationId)
					{
						// The new object starts with no data, only id and position; the name is
						// set separately if one was given.
						var newMapObject = new Mobile.Maps.MobileMapObject(UniqueId, new Sdk.Rest.Client.Client.Model.MapEntity.MapObject()
						{
							GuidValue = entityId, Data = null, Latitude = latitude,
							Longitude = longitude
						});
						
						if (!string.IsNullOrEmpty(name))
						{
							newMapObject.Name = name;
						}

						lock (_buffer)
						{
							_buffer.Add(newMapObject.GuidValue, newMapObject);
						}

						lock (_changesLock)
						{
							_added.Add(newMapObject);
						}

						_debouncer?.Trigger();
					}
				}
			}
			catch (Exception e)
			{
				Xamarin.Forms.Application.Current.Trace("An error has occurred while OnEntityLocationChanged", e, this, nameof(OnEntityMapObjectChanged));
			}
		}

		#endregion

		/// <summary>
		/// Handlers receive the live lists, which are cleared as soon as the event returns, so they
		/// must read or copy them during the call.
		/// </summary>
		private void OnPerformUpdates()
		{
			lock (_changesLock)
			{
				OnInvalidated(new InvalidatedEventArgs(_added, null, _invalidated));

				_added.Clear();
				_invalidated.Clear();
			}
		}

		/// <summary>
		/// Fields are nulled after disposal, so a second call skips them; the change lists are
		/// emptied last.
		/// </summary>
		public void Dispose()
		{
			if (_debouncer != null)
			{
				_debouncer.Dispose();
				_debouncer = null;
			}
			if (_cacheTask != null)
			{
				_cacheTask.Dispose();
				_cacheTask = null;
			}

			if (_workspaceSecurityCenterClient != null)
			{
				_workspaceSecurityCenterClient.EventReceived -= OnEventReceived;
			}

			_added.Clear();
			_invalidated.Clear();
		}
	}
}
