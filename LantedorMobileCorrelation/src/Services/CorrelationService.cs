using Lantedor.Mobile.Client.Model;
using Lantedor.Mobile.Correlation.Common;
using Lantedor.Mobile.Correlation.Maps;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interface;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Plugins.Correlation;
using Lantedor.Plugins.Correlation.Constants;
using Lantedor.Plugins.Correlation.DatumVisualization;
using Lantedor.Plugins.Correlation.DatumVisualization.Contracts;
using Lantedor.Plugins.Correlation.Enums;
using Lantedor.Plugins.Correlation.Models;
using Lantedor.Plugins.Correlation.ReportFilter;
using Lantedor.Plugins.Correlation.Searching;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Client.Enumerations;
using Lantedor.Sdk.Rest.Client.Client.Event;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Client.Reports;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Workspace.Common;
using Lantedor.Workspace.Components.Maps;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using GeoCoordinate = Lantedor.GeoCoordinate;

namespace Lantedor.Mobile.Correlation.Services
{
    /// <summary>
    /// Service that works with Correlation
    /// </summary>
    public sealed class CorrelationService : ICorrelationService, IRegistrationService, IDisposable
    {
        /// <summary>
        /// Timeout of the report queries
        /// </summary>
        private const int QueryTimeout = 15000;

        /// <summary>
        /// Default search radius
        /// </summary>
        private static readonly Distance DefaultCorrelationRadius = new Distance(0.5, DistanceUnit.StatuteMiles);

        /// <summary>
        /// Default search time range
        /// </summary>
        private static readonly TimeSpan DefaultCorrelationTimeRange = TimeSpan.FromMinutes(30);

        /// <summary>
        /// Session with SC
        /// </summary>
        private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;

        /// <summary>
        /// Process CustomEvent
        /// </summary>
        private readonly IEventService _eventService;

        /// <summary>
        /// Sets the map view to a specific location
        /// </summary>
        private readonly IMapService _mapService;

        /// <summary>
        /// Allows to display a toast mesasge to the user
        /// </summary>
        private readonly IToastMessageService _toastMessageService;

        /// <summary>
        /// Qr scanning manager
        /// </summary>
        private readonly IQrScanningService _scanningService;

        /// <summary>
        /// List of all Datasource registered
        /// </summary>
        private readonly List<DatasourceRegistration> _registrations = new List<DatasourceRegistration>();

        /// <summary>
        /// Dictionary containing all descriptor in memory
        /// </summary>
        private readonly Dictionary<DatumTypeKey, DatumDescriptor> _descriptors = new Dictionary<DatumTypeKey, DatumDescriptor>();

        /// <summary>
        /// Dictionary containing all states in memory
        /// </summary>
        private readonly Dictionary<DatumTypeKey, StateManagement> _states = new Dictionary<DatumTypeKey, StateManagement>();

        /// <summary>
        /// Dictionary containing all stateful datums in memory
        /// </summary>
        private readonly Dictionary<DatumKey, StatefulDatum> _statefulDatums = new Dictionary<DatumKey, StatefulDatum>();

        /// <summary>
        /// Initializes a new instance of the <see cref="CorrelationService"/> class.
        /// </summary>
        /// <param name="scClient">Session with SC</param>
        /// <param name="eventService">Process CustomEvent</param>
        /// <param name="toastMessageService">Allows to display a toast mesasge to the user</param>
        /// <param name="mapService">Sets the map view to a specific location</param>
        /// <param name="scanningService">Qr Code scanner service</param>
        public CorrelationService(
            IWorkspaceSecurityCenterClient scClient,
            IEventService eventService,
            IMapService mapService,
            IToastMessageService toastMessageService,
            IQrScanningService scanningService)
        {
            _workspaceSecurityCenterClient = scClient;
            _workspaceSecurityCenterClient.Connected += OnWorkspaceSecurityCenterClientConnected;
            _eventService = eventService;
            _mapService = mapService;
            _toastMessageService = toastMessageService;
            _scanningService = scanningService;

            // Registering the QR command handler before any data is loaded means a scanned code
            // can query a datum by key even while IsReady is still false, because that path does
            // not depend on the registrations.
            _scanningService.Register(QrCodeCommands.DisplayDatum, OnQrCommandCadCallHandler);

            // Subscribe to the event service
            _eventService.Preprocess += OnEventServicePreprocess;

            if (_workspaceSecurityCenterClient.IsLoggedOn == true)
            {
                // Initialization only starts here when the session is already logged on; otherwise
                // the Connected handler starts it. The returned task is discarded, so failures
                // surface only through the trace written inside InitAsync.
                _ = Task.Run(InitAsync);
            }
        }

        /// <summary>
        /// Gets the current list of active datums
        /// </summary>
        public IList<StatefulDatum> ActiveDatums
        {
            get
            {
                lock (_statefulDatums)
                {
                    // A snapshot copy is returned under the lock so callers can enumerate it while
                    // ProcessDatum keeps adding entries from the event thread.
                    return _statefulDatums.Values.ToList();
                }
            }
        }

        /// <summary>
        /// Event when new data is available to update the map
        /// </summary>
        public event EventHandler<DatumUpdatedEventArgs> DatumUpdated;

        /// <summary>
        /// Event invoked when an EventDriven datum is received
        /// </summary>
        public event EventHandler<DatumEventReceivedEventArgs> EventReceived;

        /// <summary>
        /// Event invoked when the initial query for custom event datum completes
        /// </summary>
        public event EventHandler<InitialQueryCompletedEventArgs> InitialQueryCompleted;

        /// <summary>
        /// Event when registration have been updated
        /// </summary>
        public event EventHandler RegistrationsChanged;

        /// <summary>
        /// Gets the default correlation search radius
        /// </summary>
        public Distance CorrelationRadius
        {
            get
            {
                var radius = DefaultCorrelationRadius;
                // The advanced setting overrides the default only when it is present, non-empty
                // and parses as a Distance; any other value falls back to 0.5 miles.
                if (_workspaceSecurityCenterClient != null &&
                    _workspaceSecurityCenterClient.AdvancedSettings.TryGetValue($"CorrelationRadius", out string value))
                {
                    if (!string.IsNullOrEmpty(value) && Distance.TryParse(value, out var v))
                    {
                        radius = v;
                    }
                }

                return radius;
            }
        }

        /// <summary>
        /// Gets the default correlation search time range
        /// </summary>
        public TimeSpan CorrelationTimeRange
        {
            get
            {
                var timeRange = DefaultCorrelationTimeRange;
                // Unlike the radius, a present setting is used as it comes back from TryGetValue,
                // with no further validation; when it is absent the window stays at 30 minutes.
                if (_workspaceSecurityCenterClient != null &&
                    _workspaceSecurityCenterClient.AdvancedSettings.TryGetValue($"CorrelationTimeRange", out TimeSpan value))
                {
                    timeRange = value;
                }

                return timeRange;
            }
        }

        /// <summary>
        /// Gets whether the service is ready to be used
        /// </summary>
        public bool IsReady
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets state management
        /// </summary>
        public IDictionary<DatumTypeKey, StateManagement> States
        {
            get
            {
                lock (_states)
                {
                    // The caller receives a shallow copy of the dictionary; the StateManagement
                    // instances inside are the same objects the service keeps.
                    return new Dictionary<DatumTypeKey, StateManagement>(_states);
                }
            }
        }

        /// <summary>
        /// Gets the descriptor for the given plugin type and subtype
        /// </summary>
        /// <param name="key">DatumTypeKey.</param>
        /// <returns>DatumDescriptor.</returns>
        public DatumDescriptor GetDescriptor(DatumTypeKey key)
        {
            lock (_descriptors)
            {
                _descriptors.TryGetValue(key, out DatumDescriptor descriptor);
                return descriptor;
            }
        }

        /// <summary>
        /// Lists all datasource registrations
        /// </summary>
        /// <returns>List of DatasourceRegistrations</returns>
        public List<DatasourceRegistration> ListRegistrations()
        {
            lock (_registrations)
            {
                return _registrations.ToList();
            }
        }

        /// <summary>
        /// Queries correlated datums using the supplied parameters
        /// </summary>
        /// <param name="location">Central location</param>
        /// <param name="textSearch">Text search</param>
        /// <param name="maxResults">Maximum results</param>
        /// <returns>List of CorrelatedDatum</returns>
        public Task<IList<CorrelatedDatum>> QueryAsync(GeoCoordinate location, string textSearch, int? maxResults = null)
        {
            // The radius and time range are read again on every call, so a change to the advanced
            // settings applies to the next query without restarting the service.
            return QueryAsync(location, CorrelationRadius, CorrelationTimeRange, textSearch, maxResults);
        }

        /// <summary>
        /// Queries correlated datums using the supplied parameters
        /// </summary>
        /// <param name="location">Central location</param>
        /// <param name="radius">Max radius</param>
        /// <param name="timeRange">Time window</param>
        /// <param name="textSearch">Text search</param>
        /// <param name="maxResults">Maximum results</param>
        /// <returns>List of CorrelatedDatum</returns>
        public async Task<IList<CorrelatedDatum>> QueryAsync(GeoCoordinate location, Distance radius, TimeSpan timeRange,
            string textSearch, int? maxResults = null)
        {
            var result = new List<CorrelatedDatum>();

            var geoLocation = new GeoCoordinate(location.Latitude, location.Longitude);
            var report = new CustomReport();
            report.Timeout = QueryTimeout;
            report.MaxResultsCount = maxResults;

            // A non-empty text search takes precedence: radius and timeRange are then not sent at
            // all, and only the current time and location go into the text search filter.
            if (!string.IsNullOrEmpty(textSearch) == true)
            {
                report.CustomReportId = QueryIds.DefaultTextSearchReportId;

                var filter = new DefaultTextSearchReportFilter(DateTime.UtcNow, geoLocation);
                filter.DefaultText = textSearch;

                report.FilterData = JsonConvert.SerializeObject(filter);
            }
            else
            {
                report.CustomReportId = QueryIds.GetAllCorrelatedDataQueryGuid;

                var parameters = new GeospatialAndTemporalQueryParameters(DateTime.UtcNow, geoLocation);
                parameters.TimeWindow = timeRange;
                // The server filter takes the radius in feet, so the default 0.5 miles is sent as
                // 2640.
                parameters.RadiusFeet = radius.ToFeet().Value;

                var filter = new GetAllCorrelatedDataReportFilter();
                filter.Parameters = parameters;

                report.FilterData = JsonConvert.SerializeObject(filter);
            }

            // A null report result or null Results list yields an empty list rather than an
            // exception; a timeout after QueryTimeout (15000, i.e. 15 s if milliseconds) surfaces
            // from this await.
            var reportResult = await _workspaceSecurityCenterClient.QueryAsync<CustomReportResult>(report, null);
            if (reportResult?.Results != null)
            {
                foreach (JObject res in reportResult.Results)
                {
                    var loader = new JObjectLoader(res);

                    var datum = new CorrelatedDatum();
                    datum.Populate(loader);

                    result.Add(datum);
                }
            }

            return result;
        }

        /// <summary>
        /// Queries correlated datums corresponding to the given keys
        /// </summary>
        /// <param name="keys">List of keys to get datum for</param>
        /// <returns>List of CorrelatedDatum</returns>
        public async Task<IList<CorrelatedDatum>> QueryAsync(List<DatumKey> keys)
        {
            var result = new List<CorrelatedDatum>();

            var report = new CustomReport();
            report.CustomReportId = QueryIds.GetDatumsByIdReportId;
            // All keys go into a single report, and results are returned in the server's order,
            // which is not necessarily the order of the keys.
            report.FilterData = JsonConvert.SerializeObject(new GetDatumsByIdReportFilter() { Keys = keys });
            report.Timeout = QueryTimeout;

            var reportResult = await _workspaceSecurityCenterClient.QueryAsync<CustomReportResult>(report, null);
            if (reportResult?.Results != null)
            {
                foreach (JObject res in reportResult.Results)
                {
                    var loader = new JObjectLoader(res);

                    var datum = new CorrelatedDatum();
                    datum.Populate(loader);

                    result.Add(datum);
                }
            }

            return result;
        }

        /// <summary>
        /// Loads the registrations and the correlated events from the SC
        /// </summary>
        /// <returns>Nothing</returns>
        private async Task InitAsync()
        {
            try
            {
                // Registrations must load first, because QueryCorrelatedEvents builds its type
                // list and state filters from the descriptors and states that QueryRegistrations
                // fills.
                await QueryRegistrations();
                await QueryCorrelatedEvents();
            }
            catch (Exception ex)
            {
                // Any failure in either step is only traced, so IsReady stays false until a later
                // Connected event runs initialization again.
                Application.Current.Trace("Error occured while initializing the Correlation service", ex);
            }
        }

        /// <summary>
        /// Downloads the necessary geofence entities from the SC
        /// </summary>
        /// <param name="geofences">List of geofences to download</param>
        /// <returns>Nothing</returns>
        private async Task DownloadGeofences(ICollection<Guid> geofences)
        {
            var filter = new EventFilter();

            // Always add custom event
            filter.EventTypes.Add("CustomEvent");

            if (geofences != null)
            {
                foreach (var geofenceId in geofences)
                {
                    try
                    {
                        IMobileMapEntity mapEntity = null;

                        var areaEntity = await _workspaceSecurityCenterClient.GetEntityAsync<AreaEntity>(geofenceId, new[] { nameof(AreaEntity.Link) });
                        if (areaEntity != null)
                        {
                            // The geofence id joins the event filter only when it resolves to an
                            // area entity; a map found only by the fallback lookup contributes
                            // just its polygon links.
                            filter.Entities.Add(geofenceId);

                            mapEntity = await _workspaceSecurityCenterClient.GetEntityAsync<IMobileMapEntity>(areaEntity.Link);
                        }

                        if (mapEntity == null)
                        {
                            // The geofence's link might be empty, try with geofenceId since geofence and map might share the same id.
                            mapEntity = await _workspaceSecurityCenterClient.GetEntityAsync<IMobileMapEntity>(geofenceId);
                        }

                        if (mapEntity != null)
                        {
                            var mapObjects = await mapEntity.GetMapObjectsAsync(true, null);
                            if (mapObjects != null)
                            {
                                foreach (var mo in mapObjects)
                                {
                                    // Only linked polygon map objects extend the filter, so events
                                    // from entities inside the geofence map are also received.
                                    if (mo.Type == EntityTypeId.Polygon)
                                    {
                                        if (mo.Link != null)
                                        {
                                            filter.Entities.Add((Guid)mo.Link);
                                        }
                                    }
                                }
                            }
                        }

                        mapEntity = null;
                    }
                    catch (Exception ex)
                    {
                        // A failure on one geofence is traced and the loop moves on, so one bad id
                        // does not stop the others from joining the filter.
                        Application.Current.Trace("Error occured while downloading geofence's map entity", ex);
                    }
                }

                // The filter is sent only when a collection was passed; an empty set still sends
                // the CustomEvent-only filter.
                await _workspaceSecurityCenterClient.AddFilter(filter);
            }
        }

        /// <summary>
        /// Updates the datum model and spawns a stateful datum instance if one had not yet been
        /// registered.
        /// </summary>
        /// <param name="datum">CorrelatedDatum model</param>
        /// <returns>Stateful datum</returns>
        private StatefulDatum ProcessDatum(CorrelatedDatum datum)
        {
            StatefulDatum stateful = null;

            var key = new DatumKey(datum);
            try
            {
                // The whole lookup-or-add runs under this lock so two threads handling the same
                // key cannot both add it; Dictionary.Add would throw on the duplicate.
                lock (_statefulDatums)
                {
                    if (_statefulDatums.TryGetValue(key, out stateful) == true)
                    {
                        stateful.Update(datum);

                        // DatumUpdated fires only for a key that already exists and is raised
                        // while the lock is held, so a handler that reads ActiveDatums on another
                        // thread will wait until it returns.
                        DatumUpdated?.Invoke(this, new DatumUpdatedEventArgs(stateful));
                    }
                    else
                    {
                        var stateKey = new DatumTypeKey(datum);

                        StateManagement stateMgmt;
                        // The _states lock is taken inside the _statefulDatums lock. This order
                        // must not be reversed anywhere else, or two threads could deadlock.
                        lock (_states)
                        {
                            _states.TryGetValue(stateKey, out stateMgmt);
                        }

                        // stateMgmt can be null when the type has no state management registered;
                        // the new datum is still created and tracked.
                        stateful = new StatefulDatum(datum, stateMgmt);

                        _statefulDatums.Add(key, stateful);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure leaves stateful null, and both callers treat null as a datum to
                // skip.
                Application.Current.Trace("Error occured while building StatefulDatum", ex);
            }

            return stateful;
        }

        private async Task QueryCorrelatedEvents()
        {
            var report = new CustomReport();
            report.CustomReportId = QueryIds.GetCorrelatedDataForTypesQueryGuid;
            report.Timeout = QueryTimeout;

            // A location of Unknown asks for records of the listed types within the time window,
            // with no spatial restriction.
            var parameters = new GeospatialAndTemporalQueryParameters(DateTime.UtcNow, GeoCoordinate.Unknown);
            parameters.TimeWindow = CorrelationTimeRange;

            HashSet<Guid> types = new HashSet<Guid>();
            List<ExtendedAttributeSearchTerm> additionalParameters = new List<ExtendedAttributeSearchTerm>();

            // Dictionary of string to search for a given field,
            // field => [comparator, term list]
            Dictionary<string, HashSet<string>> filteredFields = new Dictionary<string, HashSet<string>>();

            // Grab the event driven registrations and only those overlapping with
            // the known polygons
            lock (_registrations)
            {
                foreach (var registration in _registrations)
                {
                    if (registration.IsEventDriven == true)
                    {
                        var key = new DatumTypeKey(registration);
                        DatumDescriptor descriptor;
                        lock (_descriptors)
                        {
                            _descriptors.TryGetValue(key, out descriptor);
                        }

                        StateManagement stateManagement;
                        lock (_states)
                        {
                            _states.TryGetValue(key, out stateManagement);
                        }

                        if (descriptor != null && stateManagement != null)
                        {
                            if (descriptor.IsVisible == true)
                            {
                                var field = stateManagement.StateField;
                                var states = stateManagement.States;
                                var behaviors = stateManagement.StateBehaviors;

                                // States and behaviors are paired by index, so the filter is built
                                // only when both lists are non-empty and the same length.
                                if (!string.IsNullOrEmpty(field)
                                    && states?.Count > 0
                                    && behaviors?.Count > 0
                                    && states.Count == behaviors.Count)
                                {
                                    // Go through the list of states & behaviors
                                    // and add it to our filter parameters dictionary
                                    // if necessary
                                    for (int index = 0; index < states.Count; index++)
                                    {
                                        // Values whose behavior is Ignore are collected per state
                                        // field so the server can leave them out. For example,
                                        // ignored values "Closed" and "Cancelled" on field
                                        // "Status" become one NotContainedInList term
                                        // "Closed,Cancelled".
                                        if (behaviors[index] == StateBehavior.Ignore)
                                        {
                                            if (!filteredFields.TryGetValue(field, out HashSet<string> terms))
                                            {
                                                terms = new HashSet<string>();
                                                filteredFields.Add(field, terms);
                                            }

                                            terms.Add(states[index]);
                                        }
                                    }
                                }

                                // A visible type is requested even when its state lists are
                                // unusable; in that case no ignore filter is added for it.
                                types.Add(registration.PluginDatasourceType);
                            }
                        }
                    }
                }
            }

            // Add field filters if any matched
            foreach (var kv in filteredFields)
            {
                string field = kv.Key;
                HashSet<string> terms = kv.Value;

                ExtendedAttributeSearchTerm searchTerm = null;
                // A single ignored value is sent as a one-entry exclusion list, while two or more
                // are joined with commas into one exclusion list. A value that itself contains a
                // comma would be split on the server side.
                if (terms.Count == 1)
                {
                    searchTerm = ExtendedAttributeSearchTerm.BuildStringComparison(field, ExtendedAttributeSearchComparison.StringNotContainedInList, terms.FirstOrDefault());
                }
                else
                {
                    // It's easier to send list of strings to exclude instead of
                    // building hundred OR conditions (2 per terms)
                    string notIn = string.Join(",", terms);

                    searchTerm = ExtendedAttributeSearchTerm.BuildStringComparison(field, ExtendedAttributeSearchComparison.StringNotContainedInList, notIn);
                }

                additionalParameters.Add(searchTerm);
            }

            var filter = new GetCorrelatedDataForTypesReportFilter();
            filter.TypeGuids = types.ToList();
            filter.Parameters = parameters;
            if (additionalParameters.Any() == true)
            {
                filter.AdditionalQueryParameters = additionalParameters;
            }

            report.FilterData = JsonConvert.SerializeObject(filter);

            // Execute the report query
            var reportResult = await _workspaceSecurityCenterClient.QueryAsync<CustomReportResult>(report, null);
            if (reportResult?.Results != null)
            {
                // Get list of events
                var result = new List<CorrelatedDatum>();
                foreach (JObject res in reportResult.Results)
                {
                    var loader = new JObjectLoader(res);

                    var datum = new CorrelatedDatum();
                    datum.Populate(loader);

                    result.Add(datum);
                }

                // Process the datums
                var datums = new List<StatefulDatum>(result.Count);
                foreach (var datum in result)
                {
                    var stateful = ProcessDatum(datum);
                    // Datums whose state maps to Ignore are still stored in _statefulDatums, and
                    // so appear in ActiveDatums, but they are not included in the initial batch.
                    if (stateful != null && stateful.Behavior != StateBehavior.Ignore)
                    {
                        datums.Add(stateful);
                    }
                }

                // Raise event for all datums
                InitialQueryCompleted?.Invoke(this, new InitialQueryCompletedEventArgs(datums));

                // IsReady is set only when the query returned results, so an empty or failed
                // report leaves the service not ready.
                IsReady = true;
            }
        }

        /// <summary>
        /// Initializes the service with current registrations
        /// </summary>
        private async Task QueryRegistrations()
        {
            var report = new CustomReport();
            report.CustomReportId = QueryIds.ListAllDatasourcesQueryGuid;
            report.Timeout = QueryTimeout;

            var reportResult = await _workspaceSecurityCenterClient.QueryAsync<CustomReportResult>(report, null);
            if (reportResult?.Results != null)
            {
                var geofences = new HashSet<Guid>();
                lock (_registrations)
                {
                    // Registrations and descriptors are cleared before the reload, but _states is
                    // not, so state management for a type keeps its first loaded value even when a
                    // registration changes it.
                    _registrations.Clear();
                    _descriptors.Clear();

                    foreach (JObject obj in reportResult.Results)
                    {
                        var loader = new JObjectLoader(obj);

                        DatasourceRegistration registration = new DatasourceRegistration();
                        registration.Populate(loader);

                        _registrations.Add(registration);
                    }

                    // Deserialize all registrations
                    lock (_descriptors)
                    {
                        lock (_states)
                        {
                            foreach (var registration in _registrations)
                            {
                                var key = new DatumTypeKey(registration);

                                if (registration.GeofenceId != Guid.Empty)
                                {
                                    geofences.Add(registration.GeofenceId);
                                }

                                // When several registrations share a type key, only the first
                                // registration's descriptor is kept.
                                if (!_descriptors.ContainsKey(key))
                                {
                                    var json = registration.Descriptor;
                                    if (string.IsNullOrEmpty(json) == false)
                                    {
                                        var descriptor = JsonConvert.DeserializeObject<DatumDescriptor>(json);
                                        _descriptors.Add(key, descriptor);
                                    }
                                }

                                if (!_states.ContainsKey(key))
                                {
                                    var json = registration.StateManagement;
                                    if (string.IsNullOrEmpty(json) == false)
                                    {
                                        var stateMgmt = JsonConvert.DeserializeObject<StateManagement>(json);
                                        if (stateMgmt != null)
                                        {
                                            _states.Add(key, stateMgmt);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Geofences are downloaded outside every lock because the download awaits network
                // calls.
                await DownloadGeofences(geofences);
            }

            // RegistrationsChanged fires even when the query returned no results, in which case
            // the previous registrations are kept.
            RegistrationsChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnWorkspaceSecurityCenterClientConnected(object source, EventArgs e)
        {
            // Load registrations
            _ = Task.Run(InitAsync);
        }

        private void OnEventServicePreprocess(object sender, PreprocessEventArgs e)
        {
            if (e.Event is CustomPayloadEvent ev &&
                CustomEventPayload.TryDeserialize(ev.Message, out var payload))
            {
                bool exists;
                lock (_registrations)
                {
                    // Only payloads whose type belongs to a loaded registration are processed, so
                    // events that arrive before initialization finishes are dropped.
                    exists = _registrations.Any(x => x.PluginDatasourceType == payload.Type);
                }

                if (exists == true)
                {
                    var datum = JsonConvert.DeserializeObject<CorrelatedDatum>(payload.Payload);
                    if (datum != null)
                    {
                        StatefulDatum stateful = ProcessDatum(datum);
                        if (stateful != null)
                        {
                            // Dispatch event
                            EventReceived?.Invoke(this, new DatumEventReceivedEventArgs(ev, stateful));
                        }
                    }
                }
            }
        }

        private bool OnQrCommandCadCallHandler(Guid commandId, int version, List<string> parameters)
        {
            bool ok = false;

            // Version 1 expects at least three parameters: plugin id, datasource id and a
            // non-empty datum id. Any extra parameters are ignored.
            if (version == 1 && parameters.Count >= 3)
            {
                if (Guid.TryParse(parameters[0], out Guid pluginId) == true &&
                    Guid.TryParse(parameters[1], out Guid datasourceId) == true &&
                    string.IsNullOrEmpty(parameters[2]) == false)
                {
                    var key = new DatumKey(pluginId, datasourceId, parameters[2]);
                    // LoadDatum is async void, so this call returns immediately and its failures
                    // are caught and traced inside LoadDatum.
                    LoadDatum(key);

                    // The handler reports success once the key parses, before the query runs; not
                    // finding the datum is reported later through a toast.
                    ok = true;
                }
            }

            return ok;
        }

        /// <summary>
        /// Query datum by key
        /// </summary>
        /// <param name="key">Key of the datum to load</param>
        public async void LoadDatum(DatumKey key)
        {
            try
            {
                var result = await QueryAsync(new List<DatumKey> { key });

                // Test we have a result
                if (result?.Count >= 1)
                {
                    var datum = result[0];

                    var isClusterable = datum.GetIsClusterable(this);
                    var mapObject = new DatumMapObject(datum, false, isClusterable);
                    // The view is framed on the datum's location with a size of 150, in whatever
                    // unit GeoBounds uses.
                    var bounds = new GeoBounds(new GeoCoordinate(datum.Location.Latitude, datum.Location.Longitude), 150);

                    if (_mapService != null)
                    {
                        // Set the bounds to be used when the user clicks on the pin
                        // to zoom to this location when in map mode.
                        _mapService.LastSearchResultTappedBounds = bounds;

                        _mapService.SetViewArea(bounds);

                        var pin = new SearchPinInfo(mapObject);
                        _mapService.SetSearchPin(pin);
                    }
                }
                else
                {
                    // An empty result, or one of any size whose first entry is missing, leads to
                    // the not-found toast; only the first result is shown.
                    var message = ResourcesProvider.GetString("STE_UNABLE_TO_FIND_DATA");
                    _toastMessageService.DisplayShortToast(message);
                    Application.Current.Trace("Information", message + Environment.NewLine + key.ToString());
                }
            }
            catch (Exception ex)
            {
                Application.Current.Trace("Error occured while loading specific datum", ex);
            }
        }

        /// <inheritdoc />
        public void Dispose()
        {
            // Dispose only unsubscribes from the events. The QR command registration and any
            // running initialization task are left as they are.
            if (_workspaceSecurityCenterClient != null)
            {
                _workspaceSecurityCenterClient.Connected -= OnWorkspaceSecurityCenterClientConnected;
            }

            if (_eventService != null)
            {
                _eventService.Preprocess -= OnEventServicePreprocess;
            }
        }
    }
}
