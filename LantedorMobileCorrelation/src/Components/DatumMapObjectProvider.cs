/*
 * Keeps an in-memory set of correlation datums as map objects and hands copies of it to the map.
 * The correlation service feeds it: an initial query result or the active datums rebuild the set,
 * received events add datums, and release-lock updates remove them. A ten-second timer prunes
 * datums older than their state's timeout. Service events and the timer can run on other threads,
 * so both collections are guarded by SyncRoot, and each change to the observable list is forwarded
 * as an Invalidated event.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;

using Lantedor.Mobile.Correlation.Common;
using Lantedor.Mobile.Correlation.Maps;
using Lantedor.Mobile.Interfaces.Maps;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Plugins.Correlation.DatumVisualization;
using Lantedor.Plugins.Correlation.Enums;
using Lantedor.Plugins.Correlation.Models;
using Lantedor.Sdk.Rest.Client.Client.Event;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Workspace;
using Lantedor.Workspace.Components.Maps;

namespace Lantedor.Mobile.Correlation.Components
{
	public sealed class DatumMapObjectProvider : MapObjectProviderBase, IMapObjectProvider, IDisposable
	{
		private ICorrelationService _correlationService;
		/// <summary>
		/// _mapObjects is what the map sees, and _mapObjectsDic indexes the same objects by
		/// DatumKey for lookups and duplicate checks, so every add or remove must update both.
		/// </summary>
		private readonly ObservableCollection<DatumMapObject> _mapObjects = new ObservableCollection<DatumMapObject>();
		private readonly Dictionary<DatumKey, DatumMapObject> _mapObjectsDic = new Dictionary<DatumKey, DatumMapObject>();
		private readonly System.Timers.Timer _timer;
		/// <summary>
		/// Set to true only after a rebuild ran while the provider was enabled and supported, so
		/// QueryAsync rebuilds lazily at most until that happens.
		/// </summary>
		private bool _isSynchronized;
		private readonly object SyncRoot = new();

		internal static readonly Guid ComponentId = new Guid("{A6268842-CC40-44EC-B09D-35FDFE854438}");

		protected override IList<string> SupportedEntityTypes => new ReadOnlyCollection<string>(new List<string> { "Correlation" });

		public int Priority => 0;

		public Guid UniqueId => ComponentId;

		public IWorkspace Workspace { get; }

		public override bool RequiresGeoReference => true;

		public bool IsEnabled { get; set; } = true;

		public event EventHandler<InvalidatedEventArgs> Invalidated;

		public DatumMapObjectProvider(IWorkspace workspace, ICorrelationService correlationService, IAllowedEntityTypeService allowedEntityTypeService) : base(allowedEntityTypeService)
		{
			Workspace = workspace;

			_correlationService = correlationService;
			_mapObjects.CollectionChanged += OnMapObjectsCollectionChanged;

			Workspace.ModulesLoaded += OnWorkspaceModulesLoaded;

			SubscribeCorrelationService();

			// System.Timers.Timer raises Elapsed on a thread-pool thread here, which is why
			// Cleanup takes SyncRoot.
			_timer = new System.Timers.Timer(10 * 1000); // every 10 seconds
			_timer.Elapsed += OnTimerTimeoutCallback;
			_timer.Start();
		}

		public Task<IList<IMapObject>> QueryAsync(MapObjectProviderContext context, CancellationToken? token = null)
		{
			// If no initial query result has arrived yet but the service is ready, the active
			// datums are pulled here so the first query is not empty.
			if (!_isSynchronized && _correlationService.IsReady)
			{
				SynchronizeDatums();
			}

			IList<IMapObject> result;

			lock (SyncRoot)
			{
				// A snapshot is returned so callers can enumerate it while events keep changing
				// the live collection.
				result = new List<IMapObject>(_mapObjects);
			}

			return Task.FromResult(result);
		}

		public Task<List<MapSearcherResult>> SearchAsync(MapSearcherContext context, CancellationToken? token = null)
		{
			var result = new List<MapSearcherResult>();

			return Task.FromResult(result);
		}

		public Task ClearAsync()
		{
			lock (SyncRoot)
			{
				_mapObjects.Clear();
				_mapObjectsDic.Clear();
				_isSynchronized = false;
			}

			return Task.CompletedTask;
		}

		private void SubscribeCorrelationService()
		{
			if (_correlationService != null)
			{
				_correlationService.DatumUpdated += OnCorrelationServiceDatumUpdated;
				_correlationService.EventReceived += OnCorrelationServiceEventReceived;
				_correlationService.InitialQueryCompleted += OnCorrelationServiceInitialQueryCompleted;
			}
		}

		private void UnsubscribeCorrelationService()
		{
			if (_correlationService != null)
			{
				_correlationService.DatumUpdated -= OnCorrelationServiceDatumUpdated;
				_correlationService.EventReceived -= OnCorrelationServiceEventReceived;
				_correlationService.InitialQueryCompleted -= OnCorrelationServiceInitialQueryCompleted;
			}
		}

		private void Cleanup()
		{
			if (_correlationService != null)
			{
				var states = _correlationService.States;
				var correlationTimeRange = (_correlationService.CorrelationTimeRange);
				var now = DateTime.UtcNow;
				var removeLst = new HashSet<DatumKey>();

				lock (SyncRoot)
				{
					foreach (var state in states)
					{
						var sourceKey = state.Key;
						TimeSpan? timeout = state.Value?.Timeout;
						// The effective timeout is the shorter of the state's own timeout and the
						// correlation time range, and a missing one uses the range: a 5 min state
						// with a 60 min range gives 5 min, and a 2 h state gives 60 min.
						if (timeout == null || correlationTimeRange < timeout)
						{
							timeout = correlationTimeRange;
						}

						// With a zero or negative timeout, datums of this state are never pruned.
						if (timeout.Value > TimeSpan.Zero)
						{
							foreach (var kv in _mapObjectsDic)
							{
								var datumKey = kv.Key;

								if (datumKey.SourceRole == sourceKey.SourceRole && datumKey.DataType == sourceKey.CorrelatedDatumType)
								{
									var mapObject = kv.Value;
									var datum = mapObject.Datum;

									if ((now - datum.TimestampUtc) >= timeout.Value)
									{
										// Keys are only collected here and removed after the loop,
										// because removing from the dictionary while enumerating
										// it throws; removing from the list is allowed since the
										// loop enumerates the dictionary.
										removeLst.Add(datumKey);
										_mapObjects.Remove(mapObject);
									}
								}
							}
						}
					}

					if (removeLst.Count > 0)
					{
						foreach (var datumKey in removeLst)
						{
							_mapObjectsDic.Remove(datumKey);
						}
					}
				}
			}
		}

		/// <summary>
		/// The first datum with a given DatumKey wins and later ones are ignored. Called from
		/// SynchronizeDatums while SyncRoot is already held, which works because the lock is
		/// re-entrant on the same thread.
		/// </summary>
		private void InsertDatums(IList<StatefulDatum> datums, EventBase sourceEvent = null)
		{
			if (IsEnabled && IsSupported())
			{
				lock (SyncRoot)
				{
					foreach (var state in datums)
					{
						// do not create MapObject if it's a ReleaseLock Behavior
						if (state.Behavior != StateBehavior.ReleaseLock)
						{
							var datumKey = new DatumKey(state.InitialDatum);

							if (!_mapObjectsDic.ContainsKey(datumKey))
							{
								var isClusterable = state.InitialDatum.GetIsClusterable(_correlationService);
								var mapObject = new DatumMapObject(state, sourceEvent, isClusterable);

								_mapObjects.Add(mapObject);
								_mapObjectsDic.Add(datumKey, mapObject);
							}
						}
					}
				}
			}
		}

		private void SynchronizeDatums()
		{
			var datums = _correlationService.ActiveDatums;

			if (datums != null)
			{
				SynchronizeDatums(datums);
			}
		}

		/// <summary>
		/// The collections are emptied even when the provider is disabled or unsupported; then
		/// _isSynchronized stays false and a later query tries again.
		/// </summary>
		private void SynchronizeDatums(IList<StatefulDatum> datums)
		{
			lock (SyncRoot)
			{
				_mapObjects.Clear();
				_mapObjectsDic.Clear();

				if (IsEnabled && IsSupported())
				{
					if (datums?.Any() == true)
					{
						InsertDatums(datums);
					}

					_isSynchronized = true;
				}
			}
		}

		private void OnCorrelationServiceDatumUpdated(object sender, DatumUpdatedEventArgs e)
		{
			var updatedStatefulDatum = e.Datum;

			// Only release-lock updates are handled; other updates leave existing map objects
			// unchanged.
			if (updatedStatefulDatum.Behavior == StateBehavior.ReleaseLock)
			{
				var datumKey = new DatumKey(updatedStatefulDatum.InitialDatum);

				lock (SyncRoot)
				{
					if (_mapObjectsDic.TryGetValue(datumKey, out var mapObject))
					{
						_mapObjects.Remove(mapObject);
						_mapObjectsDic.Remove(datumKey);
					}
				}
			}
		}

		private void OnCorrelationServiceEventReceived(object sender, DatumEventReceivedEventArgs e)
		{
			// The single datum goes through the same filtering and duplicate check as a rebuild,
			// with the triggering event passed to the new map object.
			InsertDatums(new List<StatefulDatum> { e.Datum }, e.Event);
		}

		private void OnCorrelationServiceInitialQueryCompleted(object sender, InitialQueryCompletedEventArgs e)
		{
			SynchronizeDatums(e.Datums);
		}

		/// <summary>
		/// CollectionChanged fires synchronously inside Add, Remove and Clear, so Invalidated is
		/// raised on the changing thread while SyncRoot is held. Clear sends a Reset with no
		/// NewItems or OldItems, so listeners then get two empty lists.
		/// </summary>
		private void OnMapObjectsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			List<IMapObject> addedItems = new List<IMapObject>();
			List<IMapObject> removedItems = new List<IMapObject>();

			if (e.NewItems != null)
			{
				foreach (var i in e.NewItems)
				{
					addedItems.Add(i as IMapObject);
				}
			}

			if (e.OldItems != null)
			{
				foreach (var i in e.OldItems)
				{
					removedItems.Add(i as IMapObject);
				}
			}

			var invalidatedEventArgs = new InvalidatedEventArgs(addedItems, removedItems, null);

			Invalidated?.Invoke(this, invalidatedEventArgs);
		}

		private void OnWorkspaceModulesLoaded(object sender, EventArgs e)
		{
		}

		private void OnTimerTimeoutCallback(object sender, ElapsedEventArgs e)
		{
			Cleanup();
		}

		public void Dispose()
		{
			if (_correlationService != null)
			{
				UnsubscribeCorrelationService();
				// With the reference cleared, later timer ticks do nothing, because Cleanup checks
				// for null.
				_correlationService = null;
			}

			_timer.Elapsed -= OnTimerTimeoutCallback;
			_timer.Dispose();
		}
	}
}
