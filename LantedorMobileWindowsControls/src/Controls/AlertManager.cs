/*
 * Keeps two observable lists for display. Alerts merges alarm instances from the alarm service,
 * CAD calls and gunshots from the alert service, and incoming events into AlertItem rows. Events
 * holds supported incoming events, newest first. Each handler first tries to read the device
 * location, builds rows and refreshes them with that location, then adds them under a lock on
 * Alerts together with _dicAlerts, which maps each source object back to its row so
 * acknowledgements can remove it. A timer callback recomputes every row with a fresh location, and
 * Dispose undoes every subscription the constructor makes.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Events;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Maps;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Sdk.Rest.Client.Client.Event;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Workspace.Components.Maps;
using IAlarmInstance = Lantedor.Mobile.Interfaces.Services.IAlarmInstance;
using Xamarin.Forms;

#endregion

namespace Lantedor.Mobile.Windows.Controls.Controls
{
    public class AlertManager : IDisposable
    {
        #region Fields

        /// <summary>
        /// Caps Events, and the event items in Alerts. Once a 501st event comes in, the oldest one is
        /// dropped from each.
        /// </summary>
        private const int MaximumQueueSize = 500;

        /// <summary>
        /// Maps each source object (alarm instance, CAD call, gunshot or event) to its row in
        /// Alerts. It is changed only under the same lock as Alerts, so the two stay in step.
        /// </summary>
        private readonly Dictionary<object, Data.AlertItem> _dicAlerts = new Dictionary<object, Data.AlertItem>();

        private readonly IAlarmService _alarmService;

        private readonly IAlertService _alertService;

        private readonly EventReceivedEvent _eventReceivedEvent;

        /// <summary>
        /// Events whose EventType string is listed here still go through ProcessEvent, but they get
        /// no row in Alerts.
        /// </summary>
        private readonly List<string> _excludedEventTypes = new List<string>
        {
            "AlarmTriggered"
        };
        private readonly IMapService _mapService;

        private readonly IDeviceLocation _deviceLocation;

        #endregion

        #region Constructors

        /// <summary>
        /// The alarm, alert, map and location services may be null: each subscription, the initial
        /// load and each lookup is skipped when its service is missing. The eventAggregator is used
        /// directly, so it must be non-null. Alarms are loaded at once only when the alarm service
        /// already reports IsLoaded; otherwise OnAlarmServiceLoaded loads them later.
        /// </summary>
        public AlertManager(IMapService mapService,
            IEventAggregator eventAggregator,
            IAlarmService alarmService,
            IAlertService alertService,
            IDeviceLocation deviceLocation)
        {
            _deviceLocation = deviceLocation;
            _mapService = mapService;
            _alarmService = alarmService;
            _alertService = alertService;
            Alerts = new ObservableCollection<Data.AlertItem>();
            Events = new ObservableCollection<EventBase>(); 

            _eventReceivedEvent = eventAggregator.GetEvent<EventReceivedEvent>();
            // OnSecurityCenterEventReceived handles each published batch until Dispose
            // unsubscribes it.
            _eventReceivedEvent?.Subscribe(OnSecurityCenterEventReceived, EventAggregator.CallOnUIThread);

            SubscribeAlarmService();
            SubscribeAlertService();

            if (_alarmService != null && _alarmService.IsLoaded)
            {
                LoadAlarms();
            }

            // OnRefresh is registered on the shared timer with the argument 5; Dispose removes
            // this registration.
            Timers.GlobalTimer.Register(OnRefresh, 5);
        }

        #endregion

        #region Properties

        public ObservableCollection<Data.AlertItem> Alerts { get; }

        public ObservableCollection<EventBase> Events { get; }

        #endregion

        #region Methods

        #region Alarm

        /// <summary>
        /// Builds a row for each alarm the service currently lists as active. The location is
        /// fetched once and shared by every row. If the fetch throws, the error is traced and the
        /// rows are refreshed with a null location. Because the method is async void, callers do
        /// not wait for it, and the rows appear only after the lookup finishes.
        /// </summary>
        private async void LoadAlarms()
        {
            if (_alarmService == null) return;
            var alarms = _alarmService.ActiveAlarms;

            GeoCoordinate currentDeviceLocation = null;
            try
            {
                // When _deviceLocation is null, ?. yields null and awaiting it throws; the catch
                // below absorbs that as well.
                currentDeviceLocation = await _deviceLocation?.GetGeoCoordinateAsync();
            }
            catch (Exception exc)
            {
                Application.Current.Trace("Error trying to get device location", exc);
            }

            foreach (var instance in alarms)
            {
                InsertAlarm(instance, currentDeviceLocation);
            }
        }

        /// <summary>
        /// Alarm rows are red and keyed by the instance itself. The second text joins trigger event
        /// and source, so "Door forced" from "Lobby" gives "Door forced (Lobby)". If one instance
        /// is inserted twice, the dictionary keeps only the newer row while Alerts holds both.
        /// </summary>
        private void InsertAlarm(IAlarmInstance instance, GeoCoordinate currentDeviceLocation)
        {
            var location = new GeoCoordinate(instance.Latitude, instance.Longitude);
            var deviceTime = instance.TriggerEvent + " (" + instance.SourceName + ")";

            var alarmItem = new Data.AlertItem(instance, instance.AlarmName, deviceTime, instance.TriggerTime,
                instance.Priority, location, Color.Red);
            alarmItem.Refresh(currentDeviceLocation);

            lock (Alerts)
            {
                Alerts.Add(alarmItem);
                _dicAlerts[instance] = alarmItem;
            }
        }

        #endregion

        /// <summary>
        /// Removes the rows of acknowledged instances. An instance without a row, because it was
        /// never inserted or was already removed, is skipped.
        /// </summary>
        private void OnAlarmServiceAcknowledged(object sender, AcknowledgedEventArgs e)
        {
            lock (Alerts)
            {
                foreach (var ins in e.Instances)
                {
                    if (_dicAlerts.TryGetValue(ins, out var item))
                    {
                        Alerts.Remove(item);
                        _dicAlerts.Remove(ins);
                    }
                }
            }
        }

        private void OnAlarmServiceLoaded(object sender, LoadedEventArgs e)
        {
            LoadAlarms();
        }

        /// <summary>
        /// Uses the same location step as LoadAlarms, but only for the instances named in the
        /// trigger arguments.
        /// </summary>
        private async void OnAlarmServiceTriggered(object sender, TriggeredEventArgs e)
        {
            GeoCoordinate currentDeviceLocation = null;
            try
            {
                currentDeviceLocation = await _deviceLocation?.GetGeoCoordinateAsync();
            }
            catch (Exception exc)
            {
                Application.Current.Trace("Error trying to get device location", exc);
            }

            foreach (var instance in e.Instances)
            {
                InsertAlarm(instance, currentDeviceLocation);
            }
        }

        /// <summary>
        /// Only ICadCall and IGunshot alerts become rows; any other alert type is ignored. Unlike
        /// InsertAlarm, this uses Dictionary.Add, which throws if the same call or gunshot object
        /// is already a key.
        /// </summary>
        private async void OnAlertServiceReceived(object sender, AlertsEventArgs e)
        {
            GeoCoordinate currentDeviceLocation = null;
            try
            {
                currentDeviceLocation = await _deviceLocation?.GetGeoCoordinateAsync();
            }
            catch (Exception exc)
            {
                Application.Current.Trace("Error trying to get device location", exc);
            }

            lock (Alerts)
            {
                foreach (var alert in e.Alerts)
                {
                    if (alert is ICadCall call)
                    {
                        // Missing CAD coordinates fall back to 0, so a call without a position
                        // gets a row at latitude 0, longitude 0.
                        var location = new GeoCoordinate(call.Latitude ?? default(double), call.Longitude ?? default(double));
                        var item = new Data.AlertItem(call, $"CAD call ({call.Type})",
                            call.Address, call.Timestamp, call.Priority, location, Color.BlueViolet)
                        {
                            PriorityText = call.PriorityString
                        };
                        item.Refresh(currentDeviceLocation);
                        Alerts.Add(item);
                        _dicAlerts.Add(call, item);
                    }
                    else if (alert is IGunshot gunshot)
                    {
                        var location = new GeoCoordinate(gunshot.Latitude, gunshot.Longitude);
                        var item = new Data.AlertItem(gunshot, gunshot.Name,
                            gunshot.Address, gunshot.Timestamp, gunshot.Priority, location, Color.Red);
                        item.Refresh(currentDeviceLocation);
                        Alerts.Add(item);
                        _dicAlerts.Add(gunshot, item);
                    }
                }
            }
        }

        /// <summary>
        /// The work is posted to the main thread, where the location is read once and every row is
        /// recomputed with it. The lock keeps handlers from changing Alerts while it is enumerated.
        /// </summary>
        private void OnRefresh()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                GeoCoordinate currentDeviceLocation = null;
                try
                {
                    currentDeviceLocation = await _deviceLocation?.GetGeoCoordinateAsync();
                }
                catch (Exception exc)
                {
                    Application.Current.Trace("Error trying to get device location", exc);
                }

                lock (Alerts)
                {

                    foreach (var item in Alerts)
                    {
                        item.Refresh(currentDeviceLocation);
                    }
                }
            });
        }

        /// <summary>
        /// For each event in the batch, ProcessEvent decides whether it enters Events. Then, unless
        /// its type is excluded, a blue row with priority int.MaxValue is added to Alerts. Any
        /// exception, including a duplicate key in _dicAlerts, is traced and ends processing of the
        /// rest of the batch.
        /// </summary>
        private async void OnSecurityCenterEventReceived(EventReceivedEventData data)
        {
            try
            {
                // Stays null if the lookup fails. Events are then still listed and alerted.
                GeoCoordinate currentDeviceLocation = null;
                try
                {
                    currentDeviceLocation = await _deviceLocation?.GetGeoCoordinateAsync();
                }
                catch (Exception exc)
                {
                    Application.Current.Trace("Error trying to get device location", exc);
                }

                foreach (var eventSingle in data.Events)
                {
                    ProcessEvent(eventSingle);

                    if (!_excludedEventTypes.Contains(eventSingle.EventType))
                    {
                        GeoCoordinate location = null;
                        ImageSource image = null;
                        // Only LprReadEvent rows get a thumbnail and a position; every other event
                        // row has a null location and no image.
                        if (eventSingle is LprReadEvent readEvent)
                        {
                            image = readEvent.ContextThumbnailImage?.ToImageSource();

                            if (_mapService != null)
                            {
                                // The position comes from the first cached map object whose Source
                                // equals the read's source entity. With no match, or no map
                                // service, the location stays null.
                                var nearestObjects = await _mapService.QueryCacheAsync(
                                    mapObject =>
                                    {
                                        if (mapObject is ISourceMapObject sourceObject)
                                        {
                                            if (sourceObject.Source?.Equals(readEvent.SourceEntity) == true)
                                            {
                                                return true;
                                            }
                                        }

                                        return false;
                                    });

                                var nearest = nearestObjects.FirstOrDefault();

                                if (nearest != null)
                                {
                                    location = new GeoCoordinate(nearest.Latitude, nearest.Longitude);
                                }
                            }
                        }

                        var item = new Data.AlertItem(eventSingle, eventSingle.SourceEntityDesc,
                            eventSingle.EventType, eventSingle.Timestamp, int.MaxValue, location, Color.Blue, image);
                        item.Refresh(currentDeviceLocation);

                        lock (Alerts)
                        {
                            Alerts.Add(item);
                            _dicAlerts.Add(eventSingle, item);
                            // Event items are kept like Events: past MaximumQueueSize the oldest one
                            // is dropped.
                            var eventItems = Alerts.Where(a => a.Source is EventBase).ToList();
                            // For example, with 500 event rows present, adding one more makes 501,
                            // so eventItems[0], the earliest added because rows are appended in
                            // order, leaves both Alerts and the dictionary. Alarm, CAD and gunshot
                            // rows never count toward this cap.
                            if (eventItems.Count > MaximumQueueSize)
                            {
                                Alerts.Remove(eventItems[0]);
                                _dicAlerts.Remove(eventItems[0].Source);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Application.Current.Trace("An error has occurred while processing events", e, this);
            }
        }

        /// <summary>
        /// Detaches every handler and the timer registration that the constructor added. Alerts and
        /// Events keep their current contents.
        /// </summary>
        public void Dispose()
        {
            UnsubscribeAlarmService();
            UnsubscribeAlertService();
            _eventReceivedEvent?.Unsubscribe(OnSecurityCenterEventReceived);
            Timers.GlobalTimer.Unregister(OnRefresh);
        }

        /// <summary>
        /// AlarmTriggeredEvent, LprReadEvent and CustomPayloadEvent are accepted outright. Any
        /// other event is accepted only if a cached map object's EntityId equals its source entity;
        /// the query is awaited synchronously through Result. With no map service the result is
        /// null, so the event is rejected.
        /// </summary>
        private bool IsEventSupported(EventBase arg)
        {
            if (arg is AlarmTriggeredEvent)
                return true;

            if (arg is LprReadEvent)
                return true;

            if (arg is CustomPayloadEvent)
                return true;

            var result = _mapService?.QueryCacheAsync(mapObject =>
            {
                if (mapObject is IEntityMapObject entityMapObject)
                {
                    return entityMapObject.EntityId == arg.SourceEntity;
                }

                return false;
            }).Result;

            return result?.Any() == true;
        }

        private void ProcessEvent(EventBase @event)
        {
            // Do not treat event if it is not part of the supported ones
            if (IsEventSupported(@event))
            {
                // Supported event, process it
                if (@event is AlarmTriggeredEvent)
                {
                    // These events are processed as part of the alarm process
                }
                else
                {
                    // Events is newest first: inserting at 0 and trimming from the end drops the
                    // oldest. For example, the 501st event pushes out the one left at index 500.
                    Events.Insert(0, @event);
                    if (Events.Count > MaximumQueueSize)
                    {
                        Events.RemoveAt(Events.Count - 1);
                    }
                }
            }
        }

        private void SubscribeAlarmService()
        {
            if (_alarmService != null)
            {
                _alarmService.Loaded += OnAlarmServiceLoaded;
                _alarmService.Triggered += OnAlarmServiceTriggered;
                _alarmService.Acknowledged += OnAlarmServiceAcknowledged;
            }
        }

        private void SubscribeAlertService()
        {
            if (_alertService != null)
            {
                _alertService.Received += OnAlertServiceReceived;
            }
        }

        /// <summary>
        /// Removes exactly the three handlers that SubscribeAlarmService adds, so Dispose leaves
        /// none of them attached.
        /// </summary>
        private void UnsubscribeAlarmService()
        {
            if (_alarmService != null)
            {
                _alarmService.Loaded -= OnAlarmServiceLoaded;
                _alarmService.Triggered -= OnAlarmServiceTriggered;
                _alarmService.Acknowledged -= OnAlarmServiceAcknowledged;
            }
        }

        private void UnsubscribeAlertService()
        {
            if (_alertService != null)
            {
                _alertService.Received -= OnAlertServiceReceived;
            }
        }

        #endregion
    }
}
