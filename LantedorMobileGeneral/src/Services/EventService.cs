/*
 * Collects events pushed by the Security Center client and flushes them through a debouncer with a
 * 250 ms delay. Each flush moves the pending batch into a bounded cache and offers every event to
 * Preprocess subscribers. The events no subscriber handled are published together as one
 * EventReceivedEvent. QueryCacheAsync filters the cached events on a worker task, and a disconnect
 * empties both the pending batch and the cache. The batch list and the cache are each guarded by
 * locking on themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lantedor.Mobile.Core.Events;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Sdk.Rest.Client.Client.Event;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Mobile.General.Services
{
	internal sealed class EventService : IEventService, IDisposable
	{
		/// <summary>
		/// Upper bound on cached events; when a batch pushes the count past it, the oldest events
		/// are dropped first.
		/// </summary>
		private const int MaxCacheSize = 500;

		private readonly Lantedor.Mobile.Core.Events.IEventAggregator _eventAggregator;
		private readonly List<EventBase> _cache = new List<EventBase>();
		private readonly Lantedor.Mobile.Interfaces.Services.IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;

		private readonly Lantedor.Sdk.Rest.Client.Helpers.Debouncer _debouncer;
		/// <summary>
		/// Events received since the last flush; both the client callback and the debounced flush
		/// touch it, so every access locks on it.
		/// </summary>
		private readonly List<EventBase> _debounceData = new List<EventBase>();

		public event EventHandler<Lantedor.Mobile.Interfaces.Services.PreprocessEventArgs> Preprocess;

		public EventService(Lantedor.Mobile.Interfaces.Services.IWorkspaceSecurityCenterClient scClient, Lantedor.Mobile.Core.Events.IEventAggregator eventAggregator)
		{
			_workspaceSecurityCenterClient = scClient;
			_workspaceSecurityCenterClient.Disconnected += OnClientDisconnected;
			_workspaceSecurityCenterClient.EventReceived += OnClientEventReceived;

			_debouncer = new Debouncer(false, OnEventsReceived, debounceDelay: 250);

			_eventAggregator = eventAggregator;
		}

		public System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<EventBase>> QueryCacheAsync(Func<EventBase, bool> predicate)
		{
			return System.Threading.Tasks.Task.Run(() =>
			{
				lock (_cache)
				{
					// The ToList snapshot is taken inside the lock, so the caller gets a copy
					// unaffected by later cache changes. The predicate runs while the lock is
					// held.
					return System.Threading.Tasks.Task.FromResult<IEnumerable<EventBase>>(_cache.Where(predicate).ToList());
				}
			});
		}

		private void OnEventsReceived()
		{
			List<EventBase> eventList = null;
			lock (_debounceData)
			{
				// Copying and clearing under one lock means events arriving while this batch is
				// processed land in the next batch, neither lost nor handled twice.
				eventList = _debounceData.ToList();
				_debounceData.Clear();
			}
			lock (_cache)
			{
				_cache.AddRange(eventList);
				if (_cache.Count > MaxCacheSize)
				{
					// Trims from the front, where the oldest entries sit. For example, 480 cached
					// plus a 40-event batch gives 520, so the first 20 are removed, leaving 500.
					_cache.RemoveRange(0, _cache.Count - MaxCacheSize);
				}
			}

			List<EventBase> filteredEvents = new List<EventBase>(eventList.Count);
			foreach (EventBase eventBase in eventList)
			{
				Lantedor.Mobile.Interfaces.Services.PreprocessEventArgs ea = new Lantedor.Mobile.Interfaces.Services.PreprocessEventArgs(eventBase);
				// A subscriber sets Handled to keep the event out of the published batch; the
				// event has already been cached either way.
				Preprocess?.Invoke(this, ea);
				if (!ea.Handled)
				{
					filteredEvents.Add(eventBase);
				}
			}

			// Nothing is published when the batch was empty or every event was handled.
			if (filteredEvents.Count > 0)
			{
				var eventReceivedEvent = _eventAggregator.GetEvent<Lantedor.Mobile.Interfaces.Services.EventReceivedEvent>();
				eventReceivedEvent.Publish(new Lantedor.Mobile.Interfaces.Services.EventReceivedEventData(filteredEvents));
			}
		}

		private void OnClientDisconnected(object sender, Lantedor.Mobile.Interfaces.Services.DisconnectedEventArgs e)
		{
			lock (_debounceData)
			{
				_debounceData.Clear();
			}
			lock (_cache)
			{
				_cache.Clear();
			}
		}

		private void OnClientEventReceived(object source, Lantedor.Sdk.Rest.Client.Client.Args.EventReceivedArgs e)
		{
			lock (_debounceData)
			{
				_debounceData.Add(e.Event);
				// Triggering on every event lets the debouncer gather a burst into a single
				// OnEventsReceived call.
				_debouncer.Trigger();
			}
		}

		/// <summary>
		/// Disposes the instance.
		/// </summary>
		/// <param name="isDisposing">if set to <c>true</c> [is disposing].</param>
		private void Dispose(bool isDisposing)
		{
			_debouncer.Dispose();

			// Detaching from the client stops new events from being buffered after disposal.
			_workspaceSecurityCenterClient.Disconnected -= OnClientDisconnected;
			_workspaceSecurityCenterClient.EventReceived -= OnClientEventReceived;
		}

		/// <summary>
		/// Disposes this instance.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
