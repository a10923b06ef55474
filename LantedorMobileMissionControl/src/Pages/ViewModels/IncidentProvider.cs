/*
 * Keeps a bindable list of incidents, newest first and limited to the states in StatesFilter.
 * Paged fetches fill the list, and live incident events keep it current after that. The
 * constructor turns the receiver's event into an observable and sends each event subtype to its
 * own handler. Initialize must finish before items are built or events are handled, because both
 * look up the state and priority lists it loads. Handlers update listed items in place, insert new
 * items in trigger-time order, or queue removals that a short timer applies in one batch on the
 * main thread. Owner and location entities are fetched through a shared cache.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;

using Lantedor.Extensions;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Cache;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.MissionControl.Enums;
using Lantedor.Mobile.MissionControl.Models;
using Lantedor.Mobile.MissionControl.Services;
using Lantedor.Mobile.MissionControl.Services.Api;
using Lantedor.Mobile.Windows.Controls.Data;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Helpers;

using Xamarin.Forms;

namespace Lantedor.Mobile.MissionControl.Pages.ViewModels
{
    /// <summary>
    /// This class is used to manage incident fetching, providing incidents sorted by trigger time descending
    /// </summary>
    internal class IncidentProvider : Bindable, IIncidentProvider, IDisposable
    {
        #region Fields

        /// <summary>
        /// Held by the creation and recipient-change handlers, so whole-incident inclusion and
        /// removal checks run one at a time and cannot interleave their lookups of the list.
        /// </summary>
        private readonly SemaphoreSlim _incidentSemaphoreSlim = new SemaphoreSlim(1);
        /// <summary>
        /// Held around each location lookup in SetLocation, so only one location entity fetch runs
        /// at a time across all items.
        /// </summary>
        private readonly SemaphoreSlim _locationSemaphoreSlim = new SemaphoreSlim(1);
        /// <summary>
        /// Held around each owner lookup in SetOwnerName, so only one user entity fetch runs at a
        /// time across all items.
        /// </summary>
        private readonly SemaphoreSlim _userSemaphoreSlim = new SemaphoreSlim(1);
        /// <summary>
        /// Batches removals with a 200 ms interval. It starts disabled, is started by
        /// RemoveIncidentFromList, and stops itself after one pass.
        /// </summary>
        private readonly System.Timers.Timer _timerRemoveIncidents = new System.Timers.Timer(200);

        private readonly IMCIncidentApiService _incidentService;
        private readonly IWorkspaceSecurityCenterClient _client;
        private readonly IIncidentEventsReceiver _incidentEventsReceiver;
        private readonly IIncidentIconApiService _iconService;
        private readonly IIncidentPriorityService _incidentPriorityService;
        private readonly IIncidentStateService _incidentStateService;
        private readonly ICache _cache;

        /// <summary>
        /// Set by Initialize. When true, creation events and recipient changes never add incidents,
        /// but updates and removals still apply to listed items.
        /// </summary>
        private bool _ignoreNewIncidents;
        /// <summary>
        /// Filled by Initialize and used to turn state ids into names. It is null until then, so
        /// building items before Initialize throws.
        /// </summary>
        private IList<State> _states;
        /// <summary>
        /// Filled by Initialize and used to turn priority ids into names. It has the same
        /// null-until-initialized rule as the states.
        /// </summary>
        private IList<Priority> _priorities;

        /// <summary>
        /// Ids waiting for the removal timer. It is guarded by locking on the list itself, because
        /// event handlers add to it while the timer thread drains it.
        /// </summary>
        private IList<Guid> _incidentsToRemove = new List<Guid>();
        private ObservableRangeCollection<IncidentItem> _incidents = new ObservableRangeCollection<IncidentItem>();
        /// <summary>
        /// Shared source for the per-type subscriptions. Each Subscribe attaches its own handler to
        /// the receiver's event, so every event reaches all nine filters.
        /// </summary>
        private IObservable<IncidentEvent> _incidentEventObserver;
        /// <summary>
        /// Holds all nine subscriptions. Disposing it detaches their handlers from the receiver's
        /// event.
        /// </summary>
        private CompositeDisposable _incidentEventCompositeDisposable;

        /// <summary>
        /// Fields requested when a location entity is fetched: the client's default fields plus
        /// four extra names. The list is rebuilt on every read.
        /// </summary>
        private string[] _entriesQueryFields
        {
            get
            {
                var fields = new FieldList(_client.DefaultFields);
                fields.AddField("IsFederatedDirectory", "FirstName", "LastName", "CameraSubType");
                return fields.ToArray();
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// With a null events receiver no subscriptions are made, and the list changes only through
        /// the fetch methods.
        /// </summary>
        public IncidentProvider(
            IMCIncidentApiService incidentService,
            IWorkspaceSecurityCenterClient client,
            IIncidentEventsReceiver incidentEventsReceiver,
            IIncidentIconApiService iconService,
            IIncidentPriorityService incidentPriorityService,
            IIncidentStateService incidentStateService,
            ICache cache)
        {
            _incidentService = incidentService;
            _client = client;
            _incidentEventsReceiver = incidentEventsReceiver;
            _iconService = iconService;
            _cache = cache;
            _incidentPriorityService = incidentPriorityService;
            _incidentStateService = incidentStateService;

            if (_incidentEventsReceiver != null)
            {
                // FromEventPattern adds the handler when something subscribes and removes it when
                // that subscription is disposed; Select keeps only the event payload.
                _incidentEventObserver = Observable
                    .FromEventPattern<EventHandler<IncidentEvent>, IncidentEvent>(
                        incidentEventHandler => _incidentEventsReceiver.IncidentEventReceived += incidentEventHandler,
                        incidentEventHandler => _incidentEventsReceiver.IncidentEventReceived -= incidentEventHandler)
                    .Select(args => args.EventArgs);

                // Each entry filters by runtime type and casts before calling the matching
                // handler. Event types not listed here are ignored.
                _incidentEventCompositeDisposable = new CompositeDisposable
                {
                    _incidentEventObserver.Where(x => x is StateChangedEvent)
                        .Subscribe(incidentEvent => OnIncidentStateChanged((StateChangedEvent) incidentEvent)),
                    _incidentEventObserver.Where(x => x is IncidentCreatedEvent)
                        .Subscribe(incidentEvent => OnIncidentCreated((IncidentCreatedEvent) incidentEvent)),
                    _incidentEventObserver.Where(x => x is LocationChangedEvent)
                        .Subscribe(incidentEvent => OnIncidentLocationChanged((LocationChangedEvent) incidentEvent)),
                    _incidentEventObserver.Where(x => x is LocationClearedEvent)
                        .Subscribe(incidentEvent => OnIncidentLocationCleared((LocationClearedEvent) incidentEvent)),
                    _incidentEventObserver.Where(x => x is OwnershipChangedEvent)
                        .Subscribe(incidentEvent => OnIncidentOwnershipChanged((OwnershipChangedEvent) incidentEvent)),
                    _incidentEventObserver.Where(x => x is PriorityChangedEvent)
                        .Subscribe(incidentEvent => OnIncidentPriorityChanged((PriorityChangedEvent) incidentEvent)),
                    _incidentEventObserver.Where(x => x is RecipientAlteredEvent)
                        .Subscribe(incidentEvent => OnIncidentRecipientChanged((RecipientAlteredEvent) incidentEvent)),
                    _incidentEventObserver.Where(x => x is TypeChangedEvent)
                        .Subscribe(incidentEvent => OnTypeChanged((TypeChangedEvent) incidentEvent)),
                    _incidentEventObserver.Where(x => x is ProcedureStepAnsweredEvent)
                        .Subscribe(incidentEvent =>
                            OnIncidentProcedureStepAnswered((ProcedureStepAnsweredEvent) incidentEvent))
                };
            }

            // Default filter of five states. Fetches request only these states, and a state-change
            // event to any other state removes the item.
            StatesFilter = new List<Guid>
                {StateGuids.New, StateGuids.InProgress, StateGuids.Parked, StateGuids.Snoozed, StateGuids.Solved};

            // Elapsed is raised on a thread-pool thread, which is why the handler locks the queue
            // and posts the collection change to the main thread.
            _timerRemoveIncidents.Elapsed += OnTimerRemoveIncidentsElapsed;
            _timerRemoveIncidents.Enabled = false;
        }

        #endregion

        #region Properties

        public event EventHandler<IncidentItem> IncidentAdded;
        public event EventHandler<Guid> IncidentRemoved;
        public event EventHandler<IncidentItem> IncidentLocationUpdated;

        /// <summary>
        /// Set from the service's done flag after each fetch. Get sets it to true whatever the
        /// outcome.
        /// </summary>
        public bool AllIncidentsLoaded { get; private set; }

        public ObservableRangeCollection<IncidentItem> Incidents
        {
            get => _incidents;
            private set => SetProperty(ref _incidents, value);
        }

        /// <summary>
        /// Read by every fetch and event handler. Replacing it changes later requests and
        /// decisions, but items already listed are not filtered again.
        /// </summary>
        public IList<Guid> StatesFilter { get; set; }
        #endregion

        #region Initialize and fetch

        /// <summary>
        /// Must be awaited before any fetch. The flag and the state and priority lookup lists it
        /// stores are used by item creation and by the event handlers.
        /// </summary>
        public async Task Initialize(bool ignoreNewIncidents = false)
        {
            _ignoreNewIncidents = ignoreNewIncidents;
            _states = await _incidentStateService.GetStates();
            _priorities = await _incidentPriorityService.GetPriorities();
        }

        /// <summary>
        /// Replaces the list with the first page of up to n incidents at offset 0. When the client
        /// is not logged on, nothing changes, including AllIncidentsLoaded.
        /// </summary>
        public async Task FetchFirst(int n = 25)
        {
            // Cancel if not logged on
            if (!_client.IsLoggedOn) return;

            Incidents.Clear();

            var (done, results) = await _incidentService.GetIncidents(StatesFilter, n, 0);

            await AddIncidents(results);

            AllIncidentsLoaded = done;
        }

        /// <summary>
        /// Appends the next page using the current item count as the offset. For example, after 25
        /// items it requests up to 25 more starting at offset 25.
        /// </summary>
        public async Task FetchNext(int n = 25)
        {
            // Cancel if not logged on
            if (!_client.IsLoggedOn) return;

            var (done, results) = await _incidentService.GetIncidents(StatesFilter, n, Incidents.Count);

            await AddIncidents(results);

            AllIncidentsLoaded = done;
        }

        /// <summary>
        /// Loads every page, 100 at a time, with the service's extra flag set to true. The offset
        /// grows with the list, so for 230 incidents the requests use offsets 0, 100 and 200 until
        /// done. Unlike the paged fetches, it does not check the logon state.
        /// </summary>
        public async Task<IList<IncidentItem>> GetAll()
        {
            Incidents.Clear();

            var (done, results) = await _incidentService.GetIncidents(StatesFilter, 100, Incidents.Count, true);

            await AddIncidents(results);

            while (!done)
            {
                (done, results) = await _incidentService.GetIncidents(StatesFilter, 100, Incidents.Count, true);

                await AddIncidents(results);
            }

            AllIncidentsLoaded = done;

            return Incidents;
        }

        /// <summary>
        /// Replaces the whole list with the one requested incident, or leaves it empty when the
        /// service returns null. In that case the result is null.
        /// </summary>
        public async Task<IncidentItem> Get(Guid incidentId)
        {
            Incidents.Clear();
            var incident = await _incidentService.GetIncident(incidentId);

            if (incident != null)
                await AddIncidents(incident.ObjectToList());
            AllIncidentsLoaded = true;

            return Incidents.FirstOrDefault();
        }

        #endregion

        #region Observers
        
        /// <summary>
        /// Starts the async handler without awaiting it; any exception is traced instead of
        /// reaching the event source. The other async event entry points use the same pattern.
        /// </summary>
        private void OnTypeChanged(TypeChangedEvent typeChangedEvent)
        {
            HandleTypeChanged(typeChangedEvent).OnException(ex =>
            {
                Application.Current.Trace("Unable to handle type change", ex);
            }).FireAndForget();
        }

        /// <summary>
        /// Refetches the incident, then copies its colour, name, priority name, icon, procedure
        /// data and parent id onto the listed item. A null icon clears the item's icon.
        /// </summary>
        private async Task HandleTypeChanged(TypeChangedEvent typeChangedEvent)
        {
            var incidentItem = _incidents.FirstOrDefault(e => e.Id == typeChangedEvent.IncidentId);
            if (incidentItem == null) return;
            var incident = await _incidentService.GetIncident(incidentItem.Id);
            if (incident != null)
            {
                incidentItem.Color = incident.ArgbColor;
                incidentItem.Name = incident.Name;
                var priority = _priorities.FirstOrDefault(s => s.Id == incident.PriorityId);
                incidentItem.PriorityName = priority.Name;
                var icon = await _iconService.GetIconImage(incident.IconId);
                incidentItem.IncidentTypeIconSource = icon == null ? null : icon.ToImageSource();
                incidentItem.UpdateProcedureOnTypeChanged(incident);
                incidentItem.ParentId = incident.ParentId;
                Application.Current.Trace("Debug", $"Type changed done for incident nb {incidentItem.DisplayId}");
            }
        }

        /// <summary>
        /// Runs synchronously and clears the linked location entity of a listed item. Ids not in
        /// the list are ignored.
        /// </summary>
        private void OnIncidentLocationCleared(LocationClearedEvent locationClearedEvent)
        {
            var incidentItem = _incidents.FirstOrDefault(e => e.Id == locationClearedEvent.IncidentId);
            if (incidentItem == null) return;

            incidentItem.LocationEntity = null;
        }

        private void OnIncidentRecipientChanged(RecipientAlteredEvent recipientAlteredEvent)
        {
            HandleIncidentRecipientChanged(recipientAlteredEvent).OnException(ex =>
                Application.Current.Trace("Unable to handler recipient changed", ex)).FireAndForget();
        }

        /// <summary>
        /// Only the escalated, notified and removed alteration types trigger an inclusion check;
        /// other types do nothing. Errors are traced, and the semaphore is released in every case.
        /// </summary>
        private async Task HandleIncidentRecipientChanged(RecipientAlteredEvent recipientAlteredEvent)
        {
            await _incidentSemaphoreSlim.WaitAsync();
            try
            {
                switch (recipientAlteredEvent.AlterationType)
                {
                    case AlterationType.Escalated:
                    case AlterationType.Notified:
                    case AlterationType.Removed:
                        await CheckIncidentInclusion(recipientAlteredEvent.IncidentId);
                        break;
                }
            }
            catch (Exception ex)
            {
                Application.Current.Trace("An error has occurred while processing recipient update", ex, this);
            }
            finally
            {
                _incidentSemaphoreSlim.Release();
            }
        }

        /// <summary>
        /// Updates the priority name of a listed item. An unknown item or an unknown priority id
        /// leaves everything unchanged.
        /// </summary>
        private void OnIncidentPriorityChanged(PriorityChangedEvent priorityChangedEvent)
        {
            var incidentItem = _incidents.FirstOrDefault(e => e.Id == priorityChangedEvent.IncidentId);
            if (incidentItem == null) return;

            var priority = _priorities.FirstOrDefault(s => s.Id == priorityChangedEvent.PriorityId);
            if (priority == null) return;
            incidentItem.PriorityName = priority.Name;
            Application.Current.Trace("Debug", $"Completed priority changed for incident nb {incidentItem.DisplayId}");
        }

        /*
         * If incident is updated for ownership
         * Troubleshoot : Click on Handle button (when incident state is nor New or InProgress)
         */
        private void OnIncidentOwnershipChanged(OwnershipChangedEvent ownershipChangedEvent)
        {
            HandleIncidentOwnershipChanged(ownershipChangedEvent).OnException(ex =>
                Application.Current.Trace("Unable to handle OwnershipChanged", ex)).FireAndForget();
        }

        /// <summary>
        /// A null or empty owner id in the event clears the item's owner fields through
        /// SetOwnerName.
        /// </summary>
        private async Task HandleIncidentOwnershipChanged(OwnershipChangedEvent ownershipChangedEvent)
        {
            var incidentItem = _incidents.FirstOrDefault(e => e.Id == ownershipChangedEvent.IncidentId);
            if (incidentItem == null) return;
            await SetOwnerName(ownershipChangedEvent.Owner, incidentItem);
        }

        /*
         * When an incident is updated for position
         * Troubleshoot : Click on Set location
         */
        private void OnIncidentLocationChanged(LocationChangedEvent locationChangedEvent)
        {
            HandleIncidentLocationChanged(locationChangedEvent).OnException(ex =>
                Application.Current.Trace("Unable to handle LocationChanged", ex)).FireAndForget();
        }

        /// <summary>
        /// Passes fromEvent as true, so IncidentLocationUpdated is raised once the location has
        /// been applied.
        /// </summary>
        private async Task HandleIncidentLocationChanged(LocationChangedEvent locationChangedEvent)
        {
            var incidentItem = _incidents.FirstOrDefault(e => e.Id == locationChangedEvent.IncidentId);
            if (incidentItem == null) return;
            await SetLocation(locationChangedEvent.Location, incidentItem, true);
        }

        /*
         * When an incident is created
         * Troubleshoot : Create an incident
         */
        private void OnIncidentCreated(IncidentCreatedEvent incidentCreatedEvent)
        {
            HandleIncidentCreated(incidentCreatedEvent).OnException(ex =>
                Application.Current.Trace("Unable to handle IncidentCreated", ex)).FireAndForget();
        }

        /// <summary>
        /// AddIncidentInList returns null for a missing, filtered-out or already listed incident.
        /// No IncidentAdded event is raised in those cases.
        /// </summary>
        private async Task HandleIncidentCreated(IncidentCreatedEvent incidentCreatedEvent)
        {
            if (_ignoreNewIncidents) return;

            await _incidentSemaphoreSlim.WaitAsync();
            try
            {
                var incident = await AddIncidentInList(incidentCreatedEvent.IncidentId);
                if (incident != null) IncidentAdded?.Invoke(this, incident);
            }
            catch (Exception ex)
            {
                Application.Current.Trace("An error has occurred while adding incident in the list", ex, this);
            }
            finally
            {
                _incidentSemaphoreSlim.Release();
            }
        }

        /*
         * When incident is updated for state
         * Troubleshoot : Mark Solved, Mark Pending, Cancel, Send to pending
         */
        private void OnIncidentStateChanged(StateChangedEvent stateEvent)
        {
            // Works under a lock on the list, so the lookup and the update or removal decision
            // happen together. A state in the filter updates the item in place; any other state
            // queues its removal.
            lock (_incidents)
            {
                var incidentItem = _incidents.FirstOrDefault(e => e.Id == stateEvent.IncidentId);
                if (incidentItem == null) return;
                
                if (StatesFilter.Contains(stateEvent.StateId))
                {
                    // The state is looked up in the list loaded by Initialize, and both its id and
                    // name are copied onto the item.
                    var state = _states.FirstOrDefault(s => s.Id == stateEvent.StateId);
                    incidentItem.StateId = state.Id;
                    incidentItem.StateName = state.Name;
                    Application.Current.Trace("Debug",
                        $"Completed state changed for incident nb {incidentItem.DisplayId}");
                }
                else
                {
                    RemoveIncidentFromList(incidentItem.Id);
                    // Raised right away, while the item stays in the collection until the removal
                    // timer's pass runs on the main thread.
                    IncidentRemoved?.Invoke(this, incidentItem.Id);
                    Application.Current.Trace("Debug",
                        $"State changed: remove incident nb {incidentItem.DisplayId}");
                }
                
            }
        }

        private void OnTimerRemoveIncidentsElapsed(object sender, ElapsedEventArgs e)
        {
            lock (_incidentsToRemove)
            {
                if (_incidentsToRemove.Count != 0)
                {
                    // The matching items are gathered before the removal is posted, so clearing
                    // the queue right after does not change what gets removed.
                    var toRemove = _incidents.Where(i => _incidentsToRemove.Contains(i.Id)).ToList();
                    // The removal runs on the main thread as one range with a Reset notification,
                    // instead of one change notification per item.
                    Device.BeginInvokeOnMainThread(() =>
                        _incidents.RemoveRange(toRemove, NotifyCollectionChangedAction.Reset));
                    _incidentsToRemove.Clear();
                }
            }

            // Stopping and disabling the timer lets the next RemoveIncidentFromList call open a
            // fresh 200 ms window.
            _timerRemoveIncidents.Stop();
            _timerRemoveIncidents.Enabled = false;
        }

        private void OnIncidentProcedureStepAnswered(ProcedureStepAnsweredEvent procedureStepAnsweredEvent)
        {
            HandleIncidentProcedureStepAnswered(procedureStepAnsweredEvent).OnException(ex =>
                Application.Current.Trace("Unable to handle IncidentProcedureStepAnswered", ex)).FireAndForget();
        }

        /// <summary>
        /// Refetches the incident outside the lock. It moves the listed item to the next step only
        /// when the item's procedure id matches the incident's current one.
        /// </summary>
        private async Task HandleIncidentProcedureStepAnswered(ProcedureStepAnsweredEvent procedureStepAnsweredEvent)
        {
            var incident = await _incidentService.GetIncident(procedureStepAnsweredEvent.IncidentId);
            if (incident == null) return;

            lock (_incidents)
            {
                var incidentItem = _incidents.FirstOrDefault(c => c.Id == procedureStepAnsweredEvent.IncidentId);
                if (incidentItem != null && incidentItem.ProcedureId == incident.ProcedureId)
                {
                    incidentItem.CurrentStepId = procedureStepAnsweredEvent.NextStepId;
                }
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Fetches the incident by id and hands the result, which may be null, to the overload
        /// below.
        /// </summary>
        private async Task<IncidentItem> AddIncidentInList(Guid id)
        {
            var incident = await _incidentService.GetIncident(id);

            return await AddIncidentInList(incident);
        }

        /// <summary>
        /// Returns null when the incident is null, has a state outside the filter, or is already
        /// listed. The returned item may not be in the collection yet, because the insert is posted
        /// to the main thread.
        /// </summary>
        private async Task<IncidentItem> AddIncidentInList(Incident incident)
        {
            if (incident == null
                || !StatesFilter.Contains(incident.StateId)) return null;

            var existingIncident = _incidents.FirstOrDefault(i => i.Id == incident.Id);
            if (existingIncident != null) return null;

            var incidentItem = await CreateIncidentItem(incident);

            // The list is kept newest first, so the new item goes just before the first item
            // triggered earlier than it. For trigger times 10:05, 10:03 and 10:01 and a new 10:04
            // incident, the first earlier item is 10:03 at index 1, so the insert lands at index
            // 1. If no item is earlier, the position is the end of the list.
            // The position is computed and the insert runs on the main thread, because the bound
            // collection raises UI change notifications and is changed there.
            Device.BeginInvokeOnMainThread(() =>
            {
                var incidentAfter = _incidents.FirstOrDefault(i => i.TriggerTime < incident.TriggerTimeUtc);
                var position = incidentAfter == null ? _incidents.Count : _incidents.IndexOf(incidentAfter);
                _incidents.Insert(position, incidentItem);
            });
            Application.Current.Trace("Debug", $"Completed add of incident nb {incidentItem.DisplayId}");

            return incidentItem;
        }

        /// <summary>
        /// Queues the id under the lock and starts the timer only if it is not already running. For
        /// example, three removals within 200 ms are applied in a single pass.
        /// </summary>
        private void RemoveIncidentFromList(Guid id)
        {
            lock (_incidentsToRemove)
            {
                _incidentsToRemove.Add(id);
            }

            if (_timerRemoveIncidents.Enabled) return;

            _timerRemoveIncidents.Enabled = true;
            _timerRemoveIncidents.Start();
        }

        /// <summary>
        /// Builds an item and fills it with the icon, owner, state, priority and location, awaiting
        /// one lookup after another. Lookups that find nothing leave the item's own values in
        /// place.
        /// </summary>
        private async Task<IncidentItem> CreateIncidentItem(Incident incident)
        {
            var incidentItem = new IncidentItem(incident);

            var icon = await _iconService.GetIconImage(incident.IconId);
            if (icon != null) incidentItem.IncidentTypeIconSource = icon.ToImageSource();

            await SetOwnerName(incident.OwnerId, incidentItem);

            var state = _states.FirstOrDefault(s => s.Id == incident.StateId);
            if (state != null)
            {
                incidentItem.StateId = state.Id;
                incidentItem.StateName = state.Name;
            }

            var priority = _priorities.FirstOrDefault(s => s.Id == incident.PriorityId);
            if (priority != null)
                incidentItem.PriorityName = priority.Name;

            if (incident.Location != null)
                await SetLocation(incident.Location, incidentItem);

            return incidentItem;
        }

        /// <summary>
        /// A null or empty owner id clears the owner fields. Otherwise the user entity is read
        /// through the cache keyed by owner id. A null result leaves the item unchanged, and errors
        /// are traced.
        /// </summary>
        private async Task SetOwnerName(Guid? ownerId, IncidentItem incidentItem)
        {
            if (ownerId == null || ownerId == Guid.Empty)
            {
                incidentItem.OwnerName = string.Empty;
                incidentItem.OwnerId = null;
                return;
            }

            await _userSemaphoreSlim.WaitAsync();
            try
            {
                var owner = await _cache.GetOrCreate(ownerId.Value, () => _client.GetEntityAsync<UserEntity>(ownerId.Value));
                if (owner != null)
                {
                    incidentItem.OwnerName = owner.Name;
                    incidentItem.OwnerId = ownerId;
                }
            }
            catch (Exception ex)
            {
                Application.Current.Trace("An error has occurred while updating owner name", ex, this);
            }
            finally
            {
                _userSemaphoreSlim.Release();
            }
        }
        
        /// <summary>
        /// Resolves the location entity through the cache when an entity id is present; otherwise
        /// the entity becomes null. A coordinate is set only when both latitude and longitude are
        /// present, so a latitude of 45.5 with no longitude gives null.
        /// </summary>
        private async Task SetLocation(IncidentLocation location, IncidentItem incidentItem, bool fromEvent = false)
        {
            await _locationSemaphoreSlim.WaitAsync();
            try
            {
                Entity entity = null;
                if (location.EntityId.HasValue)
                {
                    entity = await _cache.GetOrCreate(location.EntityId.Value,
                        () => _client.GetEntityAsync<Entity>(location.EntityId.Value, _entriesQueryFields));
                }

                incidentItem.LocationEntity = entity;

                incidentItem.GeoCoordinate = location.Latitude == null || location.Longitude == null
                    ? null
                    : new GeoCoordinate(location.Latitude.Value, location.Longitude.Value);
            }
            catch (Exception ex)
            {
                Application.Current.Trace("An error has occurred while updating location", ex, this);
            }
            finally
            {
                // Runs in finally, so an event-driven update raises IncidentLocationUpdated even
                // when the lookup failed, and it does so before the semaphore is released.
                if (fromEvent) IncidentLocationUpdated?.Invoke(this, incidentItem);
                _locationSemaphoreSlim.Release();
            }
        }

        /// <summary>
        /// A null result list does nothing. Items are built one by one in service order, then
        /// appended with a single AddRange call.
        /// </summary>
        private async Task AddIncidents(IList<Incident> results)
        {
            if (results != null)
            {
                var incidents = new List<IncidentItem>();
                foreach (var incident in results)
                {
                    var incidentItem = await CreateIncidentItem(incident);
                    incidents.Add(incidentItem);
                }

                Incidents.AddRange(incidents);
            }
        }

        /// <summary>
        /// Disposes the subscriptions, which detaches them from the receiver's event, then disposes
        /// the two API services and the timer.
        /// </summary>
        public void Dispose()
        {
            _incidentEventCompositeDisposable?.Dispose();
            _incidentService?.Dispose();
            _iconService?.Dispose();
            _timerRemoveIncidents?.Dispose();
        }

        /// <summary>
        /// Manages incident inclusion into incident List or removal from incident List.
        /// This method recursively check
        /// parent id in order to be sure that relative parent events
        /// are also processed in the incident list.
        /// </summary>
        /// <param name="incidentId">The incidentId we want to process if inclusion or removal.</param>
        /// <returns></returns>
        private async Task CheckIncidentInclusion(Guid incidentId)
        {
            // Compares the server with the local list. If only the server has the incident, it is
            // added. If only the list has it and the fetch returns null, it is removed. In any
            // other case nothing changes and no parent is checked.
            var incident = await _incidentService.GetIncident(incidentId);
            var cachedIncident = _incidents.FirstOrDefault(i => i.Id == incidentId);
            Guid? parentId = default;

            if (!_ignoreNewIncidents
                && cachedIncident == null
                && incident != null)
            {
                // Can still return null when the incident's state is outside the filter. In that
                // case parentId stays null, so the walk up the parents stops.
                var newIncidentItem = await AddIncidentInList(incident);
                parentId = newIncidentItem?.ParentId;
                if (newIncidentItem != null) IncidentAdded?.Invoke(this, newIncidentItem);
                Application.Current.Trace("Debug",
                    newIncidentItem != null
                        ? $"Recipient changed: incident nb {newIncidentItem.DisplayId} is added"
                        : $"Recipient changed: Could not add incident with id: {incidentId}");
            }
            else if (cachedIncident != null
                     && incident == null)
            {
                parentId = cachedIncident.ParentId;
                RemoveIncidentFromList(cachedIncident.Id);
                IncidentRemoved?.Invoke(this, cachedIncident.Id);
                Application.Current.Trace("Debug",
                    $"Recipient changed: incident nb {cachedIncident.DisplayId} is removed");
            }

            // Repeats the check for the parent, moving up the chain while each level is added or
            // removed. The recursion runs inside the caller's hold on the incident semaphore and
            // does not take it again.
            if (parentId != null)
                await CheckIncidentInclusion(parentId.Value);
        }

        #endregion
    }
}
